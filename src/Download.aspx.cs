/*
 * Serves a byte array held in session state to a logged-in user as a file, with the content type,
 * file name, session key and display mode taken from the query string. OnLoad checks the user,
 * then ExtractData fills the instance fields that SendToResponse reads to write headers and body.
 * The session entry is removed in the finally block whether the download succeeds or fails.
 */
namespace Welririx.DownloadAttachment {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.Core.Security;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    public class Download : Page {
        protected System.Web.UI.HtmlControls.HtmlForm frmDownload;
        #region Local Variables
        private const string Group = "Download.aspx";
        private string contentType;
        private string fileName;
        private string sessionKey;
        private byte[] data;
        /// <summary>
        /// Keeps the attachment disposition unless the query string holds a parseable boolean.
        /// </summary>
        private bool showOpenDialog = true;
        #endregion
        #region Event Handlers
        protected override void OnLoad(EventArgs e) {
            try {
                if (!UserSecurityService.IsCurrentUserAvailable) {
                    throw new ApplicationException("Access is denied. You must be logged in to access this page.");
                }

                this.ExtractData();
                this.SendToResponse();
            } 
            catch (System.Threading.ThreadAbortException) {
                throw;
            }
            catch (Exception ex) {
                VisualApplet.OpenErrorBox(ex, this);
            }
            finally {
                this.Session.Remove(this.sessionKey);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e) {}
        #endregion

        #region Local Methods
        private void ExtractData() {
            string parameter = Request.QueryString["contentType"];
            if (parameter == null) {
                throw new ArgumentNullException("contentType", "contentType is required to download a file");
            } else {
                this.contentType = parameter;
            }

            parameter = Request.QueryString["fileName"];
            if (parameter == null) {
                throw new ArgumentNullException("fileName", "fileName is required to download a file");
            } else {
                this.fileName = parameter;
            }

            parameter = Request.QueryString["sessionKey"];
            if (parameter == null) {
                throw new ArgumentNullException("sessionKey", "sessionKey is required to download a file");
            } else {
                this.sessionKey = parameter;
                // The as cast yields null both when the key is missing and when it holds another
                // type, so either case throws below.
                this.data = Session[this.sessionKey] as byte[];
                if (this.data == null) {
                    throw new ApplicationException("The data in session key " + this.sessionKey + " does not contain data of type System.Byte[]");
                }
            }

            parameter = Request.QueryString["showOpenDialog"];
            // TryParse accepts "true" or "false" in any casing and returns false for a missing or
            // unparseable value, so for example showOpenDialog=yes keeps the default of true.
            if (bool.TryParse(parameter, out bool showOpenDialog)) {
                this.showOpenDialog = showOpenDialog;
            }
        }

        private void SendToResponse() {
            Response.ContentType = this.contentType;
            // Backslashes are doubled before quotes are escaped so the escape characters added for
            // quotes are not doubled again; a"b\c becomes filename="a\"b\\c".
            Response.AppendHeader("Content-Disposition", (this.showOpenDialog ? "attachment;" : "inline;") + "filename=\"" + this.fileName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            // Blocks script execution in case the browser renders the content inline.
            Response.AppendHeader("Content-Security-Policy", "script-src 'none'");
            Response.AppendHeader("Content-Length", this.data.Length.ToString());
            Response.BinaryWrite(this.data);
            // Flushing sends the body before the log entry is written and before Response.End
            // stops the thread.
            Response.Flush();
            ServerApplication.LogEntry(Group, ResultSeverity.Information, 0, string.Format("Successfully uploaded file '{0}' to client.  ContentType: {1}.  ShowOpenDialog: {2}.  SessionID: {3}",
                                                                this.fileName,
                                                                this.contentType,
                                                                this.showOpenDialog.ToString(),
                                                                this.sessionKey));
            Response.End();
        }

        private void LogError(string message, Exception ex) { VisualApplet.OpenErrorBox(ex, this); }
        #endregion

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
