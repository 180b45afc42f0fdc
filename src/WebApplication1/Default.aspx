<%@ Page Language="C#" CodeBehind="Default.aspx.cs" Inherits="WebApplication1.Default" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Image converter</title></head>
<body>
<p><input type="file" id="files" multiple /> <button type="button" onclick="upload()">Upload</button> <span id="uploaded"></span></p>
<p>Output <select id="type"><option>PDF</option><option>JPG</option><option>BMP</option><option>TIF</option><option>PNG</option><option>TGA</option><option>GIF</option><option>ICO</option><option>WBMP</option><option>RAS</option><option>PNM</option></select>
<label><input type="checkbox" id="text" /> Overlay text</label> <label><input type="checkbox" id="image" /> Overlay image</label></p>
<p>Resize <input id="width" value="0" /> x <input id="height" value="0" /> (0 = keep size)</p>
<p>PDF scale <input id="scale" value="1" /> pages <input id="start" value="0" /> to <input id="end" value="0" /></p>
<p><button type="button" onclick="convert()">Convert</button> <span id="result"></span></p>
<script>
function $(id) { return document.getElementById(id); }
function upload() {
  var data = new FormData(), files = $("files").files;
  for (var i = 0; i < files.length; i++) data.append("file" + i, files[i]);
  fetch("UploadFiles.ashx", { method: "POST", body: data }).then(r => r.text()).then(t => $("uploaded").textContent = t);
}
function convert() {
  var args = { strInputFile: $("files").files[0].name, strOutputType: $("type").value, bHasOverlayText: $("text").checked, bHasOverlayImage: $("image").checked,
    iResizeWidth: +$("width").value, iResizeHeight: +$("height").value, iPDFScale: +$("scale").value, iPDFStartPage: +$("start").value, iPDFEndPage: +$("end").value };
  fetch("Default.aspx/ConvertImageFile", { method: "POST", headers: { "Content-Type": "application/json" }, body: JSON.stringify(args) })
    .then(r => r.json()).then(j => $("result").innerHTML = j.d == "Convert Image Failed" ? j.d : '<a href="output/' + j.d + '">' + j.d + '</a>');
}
</script>
</body>
</html>
