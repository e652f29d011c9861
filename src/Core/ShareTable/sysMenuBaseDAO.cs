// Stand-in for the portal's menu rights, which can't be had here: answers from the menus of
// Web.config (DB.SystemData.DAT.SysDataDT).
using System;
using DB.SystemData.DAT;

namespace ShareTable.DAO
{
    public class sysMenuBaseDAO : IDisposable
    {
        /// <summary>The user's mode of the menu ("mod" of its mode string); "" when the user has no right (no signed-in user or no such menu).</summary>
        public string checkMenu(string pMenuID, short pUserSysNo)
        {
            return pUserSysNo > 0 ? SysDataDT.GetMenuModeValue(pMenuID, "mod") : "";
        }

        /// <summary>The value of pKey in the menu's mode string; "" when absent.</summary>
        public string getMenuMode(string pMenuID, string pKey)
        {
            return SysDataDT.GetMenuModeValue(pMenuID, pKey);
        }

        public void Dispose()
        {
        }
    }
}
