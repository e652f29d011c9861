using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    /// <summary>
    /// Reads and writes the controls under a container. The input controls (text boxes, lists,
    /// check boxes, hidden fields) are keyed by their ID less its three-letter type prefix:
    /// txtCtsbMemo is "CtsbMemo", ddlAtsbPlanCode is "AtsbPlanCode", chkSelect is "Select".
    /// </summary>
    public static class WebControlExt
    {
        /// <summary>Puts each input control's value under its key (a check box as "True"/"False").</summary>
        public static void GetControlsValue(this Control pContainer, Dictionary<string, string> pValues)
        {
            foreach (Control control in Inputs(pContainer))
            {
                if (control is ICheckBoxControl)
                    pValues[Key(control)] = ((ICheckBoxControl)control).Checked.ToString();
                else if (control is HiddenField)
                    pValues[Key(control)] = ((HiddenField)control).Value;
                else
                    pValues[Key(control)] = ((ITextControl)control).Text;
            }
        }

        /// <summary>Sets each input control whose key pValues holds.</summary>
        public static void SetControlsValue(this Control pContainer, Dictionary<string, string> pValues)
        {
            if (pValues == null)
                return;
            foreach (Control control in Inputs(pContainer).Where(c => pValues.ContainsKey(Key(c))))
                SetValue(control, pValues[Key(control)]);
        }

        /// <summary>Sets the value of the control with that ID: text, list value or check state ("true"/"1").</summary>
        public static void SetControlValue(this Control pContainer, string pControlID, string pValue)
        {
            Control control = Find(pContainer, pControlID);
            if (control != null)
                SetValue(control, pValue);
        }

        public static void SetControlsEnable(this Control pContainer, string pControlID, bool pEnable)
        {
            WebControl control = Find(pContainer, pControlID) as WebControl;
            if (control != null)
                control.Enabled = pEnable;
        }

        /// <summary>Enables or disables every control under the container.</summary>
        public static void SetControlsEnable(this Control pContainer, bool pEnable)
        {
            foreach (WebControl control in Descendants(pContainer).OfType<WebControl>())
                control.Enabled = pEnable;
        }

        public static void SetControlVisible(this Control pContainer, string pControlID, bool pVisible)
        {
            Control control = Find(pContainer, pControlID);
            if (control != null)
                control.Visible = pVisible;
        }

        public static void SetControlToolTip(this Control pControl, string pToolTip)
        {
            WebControl control = pControl as WebControl;
            if (control != null)
                control.ToolTip = pToolTip;
        }

        /// <summary>Fills the list with one item per entry: the key is the item's value, the value its text.</summary>
        public static void BindListControlByDictData(this ListControl pList, Dictionary<string, string> pData)
        {
            pList.DataSource = pData;
            pList.DataValueField = "Key";
            pList.DataTextField = "Value";
            pList.DataBind();
        }

        static void SetValue(Control pControl, string pValue)
        {
            if (pControl is ICheckBoxControl)
                ((ICheckBoxControl)pControl).Checked = pValue != null && (pValue.ToLower() == "true" || pValue == "1");
            else if (pControl is ListControl)
            {
                ListControl list = (ListControl)pControl;
                if (list.Items.FindByValue(pValue ?? "") != null)
                    list.SelectedValue = pValue ?? "";
            }
            else if (pControl is ITextControl)
                ((ITextControl)pControl).Text = pValue;
            else if (pControl is HyperLink)
                ((HyperLink)pControl).Text = pValue;
            else if (pControl is HiddenField)
                ((HiddenField)pControl).Value = pValue;
        }

        static string Key(Control pControl)
        {
            return pControl.ID.Substring(3);
        }

        static IEnumerable<Control> Inputs(Control pContainer)
        {
            return Descendants(pContainer).Where(c => c.ID != null && c.ID.Length > 3 && (c is IEditableTextControl || c is ICheckBoxControl || c is HiddenField));
        }

        static Control Find(Control pContainer, string pControlID)
        {
            return Descendants(pContainer).FirstOrDefault(c => c.ID == pControlID);
        }

        static IEnumerable<Control> Descendants(Control pContainer)
        {
            foreach (Control child in pContainer.Controls)
            {
                yield return child;
                foreach (Control descendant in Descendants(child))
                    yield return descendant;
            }
        }
    }
}
