<%@ Page Language="C#" Inherits="Welririx.DownloadAttachment.Download" %>
<form id="frmDownload" runat="server"></form>
