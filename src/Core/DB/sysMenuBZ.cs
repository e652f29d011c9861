// Stand-in for the portal's sign-in and menu checks, which can't be had here: a user is signed in
// when the sign-in page (AccountController) has set Session "default_UserSysNo"; menus come from
// Web.config (DB.SystemData.DAT.SysDataDT).
using System;
using System.Web;
using DB.SystemData.DAT;
using Newtonsoft.Json;
using ToolsFun;

namespace DB.sysMenu.DAT
{
    public static class sysMenuBZ
    {
        /// <summary>How a failed check tells the user; AutoExit also ends the response.</summary>
        [Flags]
        public enum AutoExitType
        {
            ShowMessege = 1,
            CloseWin = 2,
            Close = 4,
            LogOut = 8,
            TopWindow = 16,
            GetAttributtByJSon = 32,
            AutoExit = 64
        }

        /// <summary>
        /// Whether a user is signed in (pUserSysNo &gt; 0: that user). If not, tells it as
        /// pAutoExitType says and, with pAutoExit, ends the response.
        /// </summary>
        public static bool CheckLogin(int pUserSysNo = -1, AutoExitType pAutoExitType = AutoExitType.ShowMessege, bool pAutoExit = true)
        {
            int userSysNo = DBConver.ToInt(HttpContext.Current.Session["default_UserSysNo"]);
            if (userSysNo > 0 && (pUserSysNo <= 0 || pUserSysNo == userSysNo))
                return true;
            Exit("請先登入系統。", pAutoExitType, pAutoExit);
            return false;
        }

        /// <summary>
        /// Whether a user is signed in (else the response ends) and the menu ("MenuID" of the
        /// query string when not given) exists; an unknown menu is told as autoExitType says.
        /// </summary>
        public static bool CheckMenuID(string pMenuID = null, AutoExitType autoExitType = AutoExitType.ShowMessege)
        {
            if (!CheckLogin(-1, autoExitType, true))
                return false;
            if (SysDataDT.GetMenuModeDT(pMenuID ?? HttpContext.Current.Request.QueryString["MenuID"]).Count > 0)
                return true;
            Exit("您沒有權限進入此單元。", autoExitType, false);
            return false;
        }

        static void Exit(string pMessage, AutoExitType pAutoExitType, bool pAutoExit)
        {
            HttpResponse response = HttpContext.Current.Response;
            string message = HttpUtility.JavaScriptStringEncode(pMessage, true);
            if ((pAutoExitType & AutoExitType.GetAttributtByJSon) != 0)
            {
                response.ContentType = "application/json";
                response.Write(JsonConvert.SerializeObject(new { success = false, msg = pMessage }));
            }
            else if ((pAutoExitType & (AutoExitType.CloseWin | AutoExitType.Close)) != 0)
                response.Write("<script type=\"text/javascript\">alert(" + message + ");window.close();</script>");
            else if ((pAutoExitType & (AutoExitType.LogOut | AutoExitType.TopWindow)) != 0)
                response.Write("<script type=\"text/javascript\">alert(" + message + ");top.location.href=" + HttpUtility.JavaScriptStringEncode(VirtualPathUtility.ToAbsolute("~/Account/Login"), true) + ";</script>");
            else
                WebMsgFun.Show(pMessage);
            if (pAutoExit || (pAutoExitType & AutoExitType.AutoExit) != 0)
                response.End();
        }
    }
}
