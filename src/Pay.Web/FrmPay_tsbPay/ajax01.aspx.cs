/*
 * Answers an AJAX request with the JSON for one decision-detail record. Page_Load checks the login
 * and reads the year from session. It takes ApplyNo, DecideNo and DecideSeq from the request and
 * loads matching rows through the Biz class. It maps the first row into a DTO, then adds
 * outlay-code dropdown items built from that record's outlay code, budget department and outlay
 * year. ResultClass is the shape that gets serialized and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using tsbDecideDtlT.Interface.Service;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Data;
using tsbDecideDtlT.Domain.DTOs;
using Unity;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class ajax01 : System.Web.UI.Page
    {
        /// <summary>
        /// Filled by Unity property injection; Page_Load reads its data through tsbDecideDtlTBase01
        /// directly and never calls this service.
        /// </summary>
        [Dependency]
        public tsbDecideDtlT.Interface.Service.ItsbDecideDtlService _tsbDecideDtlService { get; set; }
        /// <summary>
        /// Holds the mapped record between the mapping step and the outlay-item lookup, which reads
        /// its fields.
        /// </summary>
        private tsbDecideDtlDTO tmptsbDecideDtlDTO;
        protected void Page_Load(object sender, EventArgs e)
        {
            DB.sysMenu.DAT.sysMenuBZ.CheckLogin(-1, DB.sysMenu.DAT.sysMenuBZ.AutoExitType.GetAttributtByJSon | DB.sysMenu.DAT.sysMenuBZ.AutoExitType.AutoExit, true);
            Int32 tmp_Yearint = ToolsFun.StrFun.atoi(Session["default_Year"]);
            String tmpUserName = Session["default_UserName"].ToString();
            Int32 tmpApplyNo = 0;
            Int32 tmpDecideNo = 0;
            Int32 tmpDecideSeq = 0;

            if (Request["ApplyNo"] != null)
                tmpApplyNo = ToolsFun.StrFun.atoi(Request["ApplyNo"]);
            if (Request["DecideNo"] != null)
                tmpDecideNo = ToolsFun.StrFun.atoi(Request["DecideNo"]);
            if (Request["DecideSeq"] != null)
                tmpDecideSeq = ToolsFun.StrFun.atoi(Request["DecideSeq"]);
            // All four values must be positive or nothing is written, so the caller gets an empty
            // body. For example, DecideSeq=0 or a missing ApplyNo produces no JSON at all.
            if ((tmp_Yearint > 0) && (tmpApplyNo > 0) && (tmpDecideNo > 0) && (tmpDecideSeq > 0))
            {
                ResultClass tmpResult = new ResultClass();
                DataTable tmpDT = new tsbDecideDtlT.Biz.tsbDecideDtlTBase01().gettsbDtlData(tmp_Yearint, tmpApplyNo, tmpDecideNo, tmpDecideSeq);
                //result
                if (tmpDT.Rows.Count > 0)
                {
                    // Only the first mapped row is used when the query returns several.
                    tmptsbDecideDtlDTO = shareFunction01.DataToEntity.ToList<tsbDecideDtlDTO>(tmpDT).FirstOrDefault();
                    tmpResult.success = true;
                    tmpResult.tsbDecideDtlDTO = this.tmptsbDecideDtlDTO;
                    
                    //getoutlayDDLItemlist  1.outlaycode 2.Dep(tmptsbDecideDtlDTO)
                    tmpResult.codOutlayCodeItem = new codOutlayCodeT.Biz.codOutlayCodeTBase01().getoutlayDDLItemlist(tmptsbDecideDtlDTO.tsbOutlayCode, tmptsbDecideDtlDTO.tsbBgtDepCode, DBConver.ToInt(tmptsbDecideDtlDTO.tsbOutlayYear));
                }
                else
                {
                    // On this path tsbDecideDtlDTO and codOutlayCodeItem stay null in the JSON.
                    tmpResult.success = false;
                    tmpResult.msg = "查無資料";
                }
                //serialize result
                String tmpResultString = JsonConvert.SerializeObject(tmpResult);
                Response.Write(tmpResultString);
            }
        }
        /// <summary>
        /// Serialized shape of the response. On success msg stays null; on failure the DTO and the
        /// item list stay null.
        /// </summary>
        public class ResultClass
        {
           public bool success { get; set; }
           public string msg { get; set; }
           public tsbDecideDtlDTO tsbDecideDtlDTO { get; set; }
           public List<codOutlayCodeT.DAT.codOutlayCodeT01.DDLOutlayCodeItem> codOutlayCodeItem { get; set; }
        }

        public class DDLOutlayCodeItem
        {
           public string IText { get; set; }
            public string Ivalue { get; set; }
        }
    }
}
