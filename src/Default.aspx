<%@ Page Language="C#" Inherits="Welririx.DownloadAttachment.Default" %>
<form method="post" enctype="multipart/form-data"><input type="file" name="file"> <input type="submit" value="Download"></form>
