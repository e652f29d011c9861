using System.Web;
using MyLibrary;

namespace ToolsFun
{
    public static class WebMsgFun
    {
        /// <summary>
        /// Writes a message box into the response at once, so that it shows even when the page
        /// then ends the response.
        /// </summary>
        public static void Show(string pMessage)
        {
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(" + HttpUtility.JavaScriptStringEncode(pMessage, true) + ");</script>");
        }
    }

    public static class WebScriptFun
    {
        /// <summary>Runs "js:&lt;script&gt;" as script when the page has loaded; other text shows as a message box.</summary>
        public static void Write(string pText)
        {
            if (pText.StartsWith("js:"))
                JavaScriptExt.RegisterStartupJS(pText, pText.Substring(3));
            else
                JavaScriptExt.Alert(pText);
        }
    }
}
