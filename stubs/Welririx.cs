// Stands in for the Welririx framework libraries (Welririx.Core, Welririx.Core.Security,
// Welririx.UI.Web, Welririx.UI.Web.Controls): only the members that the pages call.
namespace Welririx.Core {
    using System;

    public enum ResultSeverity { Information }

    public static class ServerApplication {
        public static void LogEntry(string group, ResultSeverity severity, int code, string message) {
            Console.Error.WriteLine("{0} {1} {2}: {3}", group, severity, code, message);
        }
    }
}

namespace Welririx.Core.Security {
    using System.Web;

    // The sign-in service's plain stand-in: ASP.NET's forms authentication knows the user.
    public static class UserSecurityService {
        public static bool IsCurrentUserAvailable {
            get { return HttpContext.Current.Request.IsAuthenticated; }
        }
    }
}

namespace Welririx.UI.Web {
    public class Page : System.Web.UI.Page {
    }
}

namespace Welririx.UI.Web.Controls {
    using System;
    using System.Web;

    public static class VisualApplet {
        public static void OpenErrorBox(Exception ex, Page page) {
            page.ClientScript.RegisterStartupScript(typeof(VisualApplet), "ErrorBox", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + ");", true);
        }
    }
}
