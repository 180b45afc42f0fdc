#!/bin/bash
# Serves the site until Ctrl-C; "./start.sh test" runs the tests against it, then stops it.
cd "$(dirname "$0")" && dotnet build src/WebApplication1 || exit 1
site=$PWD/src/WebApplication1
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 "/applications=/:$site" /socket=tcp:127.0.0.1:9000 &
nginx -p "$site/" -c "$PWD/nginx.conf" -e stderr -g "daemon off;" &
until (exec 3<>/dev/tcp/127.0.0.1/9000) 2>/dev/null; do sleep 1; done
if [ "$1" = test ]; then dotnet test tests; else wait; fi
