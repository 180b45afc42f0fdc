<%@ WebHandler Language="C#" Class="WebApplicationFile.UploadFiles" %>
