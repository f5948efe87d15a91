// Stands in for the application's pages that sign a user in and hold an attachment in the session.
namespace Welririx.DownloadAttachment {
    using System;
    using System.IO;
    using System.Web;
    using System.Web.Security;

    using Welririx.UI.Web;

    public class Default : Page {
        protected override void OnLoad(EventArgs e) {
            HttpPostedFile file = this.Request.Files["file"];
            // Returns when the request has no "file" upload or an empty file name, so a plain
            // visit neither signs in nor redirects.
            if (file == null || file.FileName == "") {
                return;
            }

            // A new GUID per upload keys the bytes in session, so later uploads don't overwrite
            // earlier ones.
            string sessionKey = Guid.NewGuid().ToString();
            FormsAuthentication.SetAuthCookie("user", false);
            this.Session[sessionKey] = new BinaryReader(file.InputStream).ReadBytes(file.ContentLength);
            // Passes the type, the bare file name and the session key, each URL-encoded.
            this.Response.Redirect("Download.aspx?contentType=" + HttpUtility.UrlEncode(file.ContentType)
                + "&fileName=" + HttpUtility.UrlEncode(Path.GetFileName(file.FileName))
                + "&sessionKey=" + HttpUtility.UrlEncode(sessionKey));
        }
    }
}
