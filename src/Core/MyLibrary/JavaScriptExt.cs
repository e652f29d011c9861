using System.Web;
using System.Web.UI;

namespace MyLibrary
{
    /// <summary>Script that the current page runs when it has loaded in the browser.</summary>
    public static class JavaScriptExt
    {
        /// <summary>Shows the message in a message box.</summary>
        public static void Alert(string pMessage)
        {
            RegisterStartupJS("alert:" + pMessage, "alert(" + HttpUtility.JavaScriptStringEncode(pMessage, true) + ");");
        }

        /// <summary>Adds the script (without script tags) once per key; outside a page it is written out at once.</summary>
        public static void RegisterStartupJS(string pKey, string pScript)
        {
            Page page = HttpContext.Current.Handler as Page;
            if (page != null)
                page.ClientScript.RegisterStartupScript(typeof(JavaScriptExt), pKey, pScript, true);
            else
                HttpContext.Current.Response.Write("<script type=\"text/javascript\">" + pScript + "</script>");
        }
    }
}
