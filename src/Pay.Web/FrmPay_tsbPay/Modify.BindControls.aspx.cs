/*
 * Fills the page's drop-down lists with plan, department, budget origin, account kind and business
 * codes, and lists the given detail rows in ddlApplyDtlData. Plan and business codes are filtered
 * by a year from Session["default_Year"], replaced by the first row's DtsbOutlayYear when
 * CarryOver is "1" or "2". SetDropDownValue binds each list by control name, and
 * GridView1_RowCreated numbers grid rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Core.BaseForm;
using Pay.Domain.DTOs;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class Modify : basePage
    {
        private void BindControlsData(List<PayModify01DTO> tmpLSData)
        {
            int? tmpSelectYear = ToolsFun.StrFun.atoi(Session["default_Year"]);
            // A null CarryOver counts as "0", so the session year is kept.
            string CarryOverValue = CarryOver ?? "0";

            if (CarryOverValue == "1" || CarryOverValue == "2")
            {
                // With an empty list the session year stays in use even in carry-over mode.
                if (tmpLSData.Count > 0)
                {
                    var first = tmpLSData.FirstOrDefault();
                    if (first != null)
                    {
                        tmpSelectYear = first.DtsbOutlayYear;
                    }
                }
            }

            var objCodePlanLS = _codePlanCodeService.SelectAllData().Where(x => x.codCodeVer == tmpSelectYear);
            foreach (var item in objCodePlanLS)
            {
                // The loaded items are changed in place, so code "A1" named "Rent" is shown as
                // "[A1] Rent".
                item.plnPlanName = "[" + item.plnPlanCode + "] " + item.plnPlanName;
            }
            SetDropDownValue("ddlAtsbPlanCode", "plnPlanName", "plnPlanCode", objCodePlanLS);

            var objDepart = _codDepartNameService.SelectAllData();
            SetDropDownValue("ddlCtsbWorkUnitNo", "dptName", "dptCode", objDepart);
            // One department list feeds both controls.
            SetDropDownValue("ddlEcodDepartName", "dptName", "dptCode", objDepart);


            foreach (var item in tmpLSData)
            {
                ListItem li = new ListItem();
                // N0 formats the money with group separators and no decimals in the current
                // culture, e.g. 1234567 becomes "1,234,567".
                li.Text = item.DtsbDecideSeq + " " + item.DtsbPayeeName + " " + string.Format("{0:N0}", item.DtsbMoney);
                li.Value = item.DtsbDecideSeq.ToString();
                // ListItem equality compares Text and Value, so a row repeating an existing entry
                // is not added again; entries already in the list are kept.
                if (!ddlApplyDtlData.Items.Contains(li))
                {
                    ddlApplyDtlData.Items.Add(li);
                }

            }


            var objBgtOriginLS = _codBgtOriginService.SelectAllData();
            SetDropDownValue("ddlEcodBgtOrigin", "orgName", "orgCode", objBgtOriginLS);

            var objKindName = _codAccKindNameService.SelectAllData();
            SetDropDownValue("ddlEcodAccKindName", "accKindName", "accKind", objKindName);


            var objBizName = _IcodBizNameService.SelectAllData().Where(x => x.codCodeVer == tmpSelectYear);
            SetDropDownValue("ddlcodBiz", "BizName", "BizCode", objBizName);
        }

        public void SetDropDownValue(string objName, string text, string value, IEnumerable<object> dataSource)
        {
            // FormView1 is searched first, then form1; a control found in neither is left unbound
            // without error.
            DropDownList obj = FormView1.FindControl(objName) as DropDownList;
            if (obj == null) obj = form1.FindControl(objName) as DropDownList;

            if (obj != null)
            {
                obj.DataSource = dataSource;
                obj.DataValueField = value;
                obj.DataTextField = text;
                obj.DataBind();
            }
        }    

        protected void GridView1_RowCreated(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            switch (e.Row.RowType)
            {
                case System.Web.UI.WebControls.DataControlRowType.Header:
                    break;
                case System.Web.UI.WebControls.DataControlRowType.Footer:
                    break;
                case System.Web.UI.WebControls.DataControlRowType.DataRow:
                    System.Web.UI.WebControls.TableCellCollection tc;
                    tc = e.Row.Cells;
                    // RowIndex is zero-based, so the first data row shows 1 in its first cell.
                    tc[0].Text = (e.Row.RowIndex + 1).ToString();
                    break;
                case System.Web.UI.WebControls.DataControlRowType.EmptyDataRow:
                    break;
                default:
                    break;
            }
        }

        
    }
}
