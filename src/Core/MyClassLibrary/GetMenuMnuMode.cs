// Stand-in for the portal's menu settings, which can't be had here: answers from the menus of
// Web.config (DB.SystemData.DAT.SysDataDT).
using System.Web;
using DB.SystemData.DAT;

namespace MyClassLibrary
{
    public static class GetMenuMnuMode
    {
        /// <summary>The value of pKey in the mode string of the request's menu ("MenuID" of the query string); "" when absent.</summary>
        public static string GetMenuModeKeyVal(string pKey)
        {
            return SysDataDT.GetMenuModeValue(HttpContext.Current.Request.QueryString["MenuID"], pKey);
        }
    }
}
