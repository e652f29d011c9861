// Stand-in for the portal's menu table (sysMenu), which can't be had here: a menu's mode string
// comes from the Web.config appSettings "sysMenu:<MenuID>", e.g. "mod=2&RptMenuID=tsbPayPrint".
using System;
using System.Collections;
using System.Configuration;

namespace DB.SystemData.DAT
{
    public static class SysDataDT
    {
        /// <summary>
        /// The menu's row: "PK_MnuNo" (the menu ID) and "mnuMode" (its mode string); empty when
        /// the menu is not configured. pUserSysNo is not looked at: every user has the menu's mode.
        /// </summary>
        public static SortedList GetMenuModeDT(string pMenuID, object pUserSysNo = null)
        {
            SortedList row = new SortedList();
            string mode = string.IsNullOrEmpty(pMenuID) ? null : ConfigurationManager.AppSettings["sysMenu:" + pMenuID];
            if (mode != null)
            {
                row["PK_MnuNo"] = pMenuID;
                row["mnuMode"] = mode;
            }
            return row;
        }

        /// <summary>The value of pKey in the menu's mode string ("2" for "mod" in "mod=2&amp;..."); "" when absent.</summary>
        public static string GetMenuModeValue(string pMenuID, string pKey)
        {
            foreach (string pair in (GetMenuModeDT(pMenuID)["mnuMode"] as string ?? "").Split('&'))
            {
                string[] keyValue = pair.Split(new[] { '=' }, 2);
                if (keyValue.Length == 2 && keyValue[0].Trim().Equals(pKey, StringComparison.OrdinalIgnoreCase))
                    return keyValue[1].Trim();
            }
            return "";
        }
    }
}
