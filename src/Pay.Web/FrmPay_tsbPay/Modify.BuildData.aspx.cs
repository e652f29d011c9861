/*
 * Turns the pay-modify page's input into save and display objects for a payment record and its
 * offset rows. GetData reads FormView1 values and session defaults into a tsbPayDTO. With no
 * argument it builds a fresh record; given an existing row, it keeps that row's stored keys,
 * marker and creator fields unless they are zero or empty. setShowData collapses detail rows into
 * one view-model per distinct detail key and stores the list in tmpLS_ModifyShowViewModel01.
 * setDefault and setDefault2 each build a PayModify02DTO for an offset save: the first copies a
 * given DTO, and the second looks up a loaded row by decide sequence. Both take the outlay code
 * from the posted dropdown value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Unity;
using Pay.Domain.DTOs;
using Core.BaseForm;
using MyLibrary;
using shareFunction01;
using System.Data;
using Pay.Domain;
using Pay.Web.ViewModels.FrmPay_tsbPay;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class Modify
     : basePage
    {
        #region GetData
        //取得存檔資料
        /// <summary>
        /// 取得tsbPay存檔資料
        /// </summary>
        /// <param name="tmpPayModify01DTO"></param>
        /// <returns></returns>
        public tsbPayT.Domain.DTOs.tsbPayDTO GetData(PayModify01DTO tmpPayModify01DTO = null)
        {
            Dictionary<string, string> getControlsValue = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(Panel2, getControlsValue);
            Dictionary<string, string> getFormView1Value = new Dictionary<string, string>();
            // getFormView1Value supplies every form-sourced field below through the dictionary
            // indexer, so each key used here must be produced by GetControlsValue for FormView1,
            // or the lookup throws KeyNotFoundException.
            WebControlExt.GetControlsValue(FormView1, getFormView1Value);
            // The as-cast yields null if the control is missing or is not a RadioButtonList, and
            // the later SelectedValue read needs it to exist.
            RadioButtonList RdbEntity = FormView1.FindControl("RdbCPayKind") as RadioButtonList;
            // A null argument means add mode, where every field comes from the form or the
            // session. Otherwise edit mode keeps stored values from the passed DTO wherever they
            // are set.
            if (tmpPayModify01DTO == null)//新增模式
            {
                tsbPayT.Domain.DTOs.tsbPayDTO tmpAddEntity = new tsbPayT.Domain.DTOs.tsbPayDTO();
                // Session entries default_Year, default_UnitNo and default_UserName must be
                // present, since calling ToString on a missing entry throws
                // NullReferenceException. In add mode both the record year and the pay year take
                // the session year.
                tmpAddEntity.tsbYear = ConverInt(Session["default_Year"].ToString());
                tmpAddEntity.tsbApplyNo = ConverInt(getFormView1Value["AtsbApplyNo"].ToString());
                tmpAddEntity.tsbDecideNo = ConverInt(getFormView1Value["BtsbDecideNo"].ToString());
                tmpAddEntity.tsbPayYear = ConverInt(Session["default_Year"].ToString());
                tmpAddEntity.tsbPayNo = ConverInt(getFormView1Value["CtsbPayNo"].ToString());
                // CtsbMarkDate is converted three times, once each for month, day and the date
                // itself. If the conversion yields no value, GetValueOrDefault returns the type's
                // default, whose Month and Day are both 1, while tsbMarkDate receives the
                // conversion result unchanged.
                tmpAddEntity.tspPayMonth = fun01.ConvertoAD(getFormView1Value["CtsbMarkDate"].ToString()).GetValueOrDefault().Month;
                tmpAddEntity.tspPayDay = fun01.ConvertoAD(getFormView1Value["CtsbMarkDate"].ToString()).GetValueOrDefault().Day;
                tmpAddEntity.tsbMarkDate = fun01.ConvertoAD(getFormView1Value["CtsbMarkDate"].ToString());
                tmpAddEntity.tsbMarkUnitNo = Session["default_UnitNo"].ToString();
                tmpAddEntity.tsbMarkUserNo = Session["default_UserName"].ToString();
                tmpAddEntity.tsbWorkUnitNo = getFormView1Value["CtsbWorkUnitNo"].ToString();
                tmpAddEntity.tsbWorkUserNo = getFormView1Value["CtsbWorkUserNo"].ToString();
                tmpAddEntity.tsbMoney = ConverMoney(getFormView1Value["CtsbMoney"].ToString());
                tmpAddEntity.tsbMemo = getFormView1Value["CtsbMemo"].ToString();
                // The sub-memo is saved empty in both modes.
                tmpAddEntity.tsbSubMemo = "";
                // DateTime.Now is read separately for the create and modify stamps, so the two can
                // differ by a few ticks.
                tmpAddEntity.tsbCreateDTime = DateTime.Now;
                tmpAddEntity.tsbCreateUser = Session["default_UserName"].ToString();
                tmpAddEntity.tsbModifyDTime = DateTime.Now;
                tmpAddEntity.tsbModifyUser = Session["default_UserName"].ToString();
                // The pass flag is set to "0" on every build, in edit mode as well, so a saved
                // edit does not keep an earlier flag value.
                tmpAddEntity.tsbPassFlag = "0";
                tmpAddEntity.tsbGroupNo = getFormView1Value["CtsbGroupNo"].ToString();
                tmpAddEntity.tsbEtcPayWordNum = getFormView1Value["CtsbEtcPayWordNum"].ToString();

                // The radio choice sets two flags that are never both "1". A value of "1" gives
                // tsbProdVisaKind "1" and isEtcPayment "0", "2" gives "0" and "1", and any other
                // value, including an empty selection, gives "0" and "0".
                String RdbEntityKind = RdbEntity.SelectedValue;
                if (RdbEntityKind.ToString().Equals("1"))
                {
                    tmpAddEntity.tsbProdVisaKind = "1";
                    tmpAddEntity.isEtcPayment = "0";
                }
                else if (RdbEntityKind.ToString().Equals("2"))
                {
                    tmpAddEntity.tsbProdVisaKind = "0";
                    tmpAddEntity.isEtcPayment = "1";
                }
                else
                {
                    tmpAddEntity.tsbProdVisaKind = "0";
                    tmpAddEntity.isEtcPayment = "0";
                }

                return tmpAddEntity;
            }
            else//編輯模式
            {
                tsbPayT.Domain.DTOs.tsbPayDTO tmpModifyEntity = new tsbPayT.Domain.DTOs.tsbPayDTO();
                // Each stored key part falls back to its add-mode source only when it is zero. For
                // example, CtsbPayNo 12 is kept, while CtsbPayNo 0 is replaced by the converted
                // CtsbPayNo form value.
                tmpModifyEntity.tsbYear = (tmpPayModify01DTO.CtsbYear == 0 ? ConverInt(Session["default_Year"].ToString()) : tmpPayModify01DTO.CtsbYear);
                tmpModifyEntity.tsbApplyNo = (tmpPayModify01DTO.CtsbApplyNo == 0 ? ConverInt(getFormView1Value["AtsbApplyNo"].ToString()) : tmpPayModify01DTO.CtsbApplyNo);
                tmpModifyEntity.tsbDecideNo = (tmpPayModify01DTO.CtsbDecideNo == 0 ? ConverInt(getFormView1Value["BtsbDecideNo"].ToString()) : tmpPayModify01DTO.CtsbDecideNo);
                tmpModifyEntity.tsbPayYear = (tmpPayModify01DTO.CtsbPayYear == 0 ? ConverInt(Session["default_Year"].ToString()) : tmpPayModify01DTO.CtsbPayYear);
                tmpModifyEntity.tsbPayNo = (tmpPayModify01DTO.CtsbPayNo == 0 ? ConverInt(getFormView1Value["CtsbPayNo"].ToString()) : tmpPayModify01DTO.CtsbPayNo);
                // Unlike the key fields, the mark date, month and day are taken from the form in
                // edit mode too.
                tmpModifyEntity.tspPayMonth = fun01.ConvertoAD(getFormView1Value["CtsbMarkDate"].ToString()).GetValueOrDefault().Month;
                tmpModifyEntity.tspPayDay = fun01.ConvertoAD(getFormView1Value["CtsbMarkDate"].ToString()).GetValueOrDefault().Day;
                tmpModifyEntity.tsbMarkDate = fun01.ConvertoAD(getFormView1Value["CtsbMarkDate"].ToString());
                // Only an empty string triggers the session fallback, so a null CtsbMarkUnitNo is
                // passed through as null. The same rule holds for the marker user and the creator
                // below.
                tmpModifyEntity.tsbMarkUnitNo = (tmpPayModify01DTO.CtsbMarkUnitNo == "" ? Session["default_UnitNo"].ToString() : tmpPayModify01DTO.CtsbMarkUnitNo);
                tmpModifyEntity.tsbMarkUserNo = (tmpPayModify01DTO.CtsbMarkUserNo == "" ? Session["default_UserName"].ToString() : tmpPayModify01DTO.CtsbMarkUserNo);
                tmpModifyEntity.tsbWorkUnitNo = getFormView1Value["CtsbWorkUnitNo"].ToString();
                tmpModifyEntity.tsbWorkUserNo = getFormView1Value["CtsbWorkUserNo"].ToString();
                tmpModifyEntity.tsbMoney = ConverMoney(getFormView1Value["CtsbMoney"].ToString());
                tmpModifyEntity.tsbMemo = getFormView1Value["CtsbMemo"].ToString();
                tmpModifyEntity.tsbSubMemo = "";
                // The original creation time is kept when present, so an edit changes only
                // tsbModifyDTime and tsbModifyUser, which are reset to now and the current session
                // user.
                tmpModifyEntity.tsbCreateDTime = (tmpPayModify01DTO.CtsbCreateDTime == null ? DateTime.Now : tmpPayModify01DTO.CtsbCreateDTime);
                tmpModifyEntity.tsbCreateUser = (tmpPayModify01DTO.CtsbCreateUser == "" ? Session["default_UserName"].ToString() : tmpPayModify01DTO.CtsbCreateUser);
                tmpModifyEntity.tsbModifyDTime = DateTime.Now;
                tmpModifyEntity.tsbModifyUser = Session["default_UserName"].ToString();
                tmpModifyEntity.tsbPassFlag = "0";
                tmpModifyEntity.tsbGroupNo = getFormView1Value["CtsbGroupNo"].ToString();
                tmpModifyEntity.tsbEtcPayWordNum = getFormView1Value["CtsbEtcPayWordNum"].ToString();

                // This is the same radio mapping as in add mode; keep both branches in step when
                // changing it.
                String RdbEntityKind = RdbEntity.SelectedValue;
                if (RdbEntityKind.ToString().Equals("1"))
                {
                    tmpModifyEntity.tsbProdVisaKind = "1";
                    tmpModifyEntity.isEtcPayment = "0";
                }
                else if (RdbEntityKind.ToString().Equals("2"))
                {
                    tmpModifyEntity.tsbProdVisaKind = "0";
                    tmpModifyEntity.isEtcPayment = "1";
                }
                else
                {
                    tmpModifyEntity.tsbProdVisaKind = "0";
                    tmpModifyEntity.isEtcPayment = "0";
                }
                return tmpModifyEntity;
            }
        }
        #endregion

        #region setShowData：一開始編輯模式設定-不包含下拉選單(修改編輯模式)
        public void setShowData(List<PayModify02DTO> tmpLS_PayModify02DTO)
        {
            // Rows collapse only when all 23 grouping fields match, and any differing field, even
            // Btsbtemp, keeps them separate. For example, two rows equal in every key with
            // DtsbEstimateMoney 100 and 250 yield one item with STotaltsbEstimateMoney 350.
            var ShowDetailDataGroupBy = from x in tmpLS_PayModify02DTO
                                        group x by new { x.BtsbYear, x.BtsbApplyNo, x.BtsbDecideNo, x.BtsbPayYear, x.BtsbPayNo, x.BtsbApplySeq, x.BtsbDecideSeq, x.BtsbPayeeName, x.BtsbPayeeNo, x.BtsbOutlayCode, x.BtsbFinalKind, x.BtsbEstimateMoney, x.BtsbFee, x.BtsbPreMoney, x.BtsbCash, x.BtsbMoney, x.BtsbAccKind, x.BtsbBgtSourceCode, x.BtsbBgtDepCode, x.BtsbPlanCode, x.BtsbBizCode, x.Btsbtemp, x.BtsbGroupNo } into g
                                        select new
                                        {
                                            // BtsbMoney is a grouping key, so it is taken once per
                                            // group and not summed. Only the D estimate and pre
                                            // money totals are added up across the group's rows.
                                            g.Key.BtsbYear,
                                            g.Key.BtsbApplyNo,
                                            g.Key.BtsbDecideNo,
                                            g.Key.BtsbPayYear,
                                            g.Key.BtsbPayNo,
                                            g.Key.BtsbApplySeq,
                                            g.Key.BtsbDecideSeq,
                                            g.Key.BtsbPayeeNo,
                                            g.Key.BtsbPayeeName,
                                            g.Key.BtsbOutlayCode,
                                            g.Key.BtsbMoney,
                                            STotaltsbEstimateMoney = g.Sum(x => x.DtsbEstimateMoney),
                                            STotaltsbPreMoney = g.Sum(x => x.DtsbPreMoney),
                                            g.Key.BtsbFinalKind,
                                            g.Key.BtsbEstimateMoney,
                                            g.Key.BtsbFee,
                                            g.Key.BtsbPreMoney,
                                            g.Key.BtsbCash,
                                            g.Key.BtsbAccKind,
                                            g.Key.BtsbBgtSourceCode,
                                            g.Key.BtsbBgtDepCode,
                                            g.Key.BtsbPlanCode,
                                            g.Key.BtsbBizCode,
                                            g.Key.Btsbtemp,
                                            g.Key.BtsbGroupNo
                                        };
            // The field is replaced rather than appended to, so each call discards the previous
            // list, and an empty input gives an empty list. The query runs lazily in the loop
            // below, and groups come out in the order each key first appears.
            tmpLS_ModifyShowViewModel01 = new List<ModifyShowViewModel01>();

            foreach (var d in ShowDetailDataGroupBy)
            {
                // Each B field maps one-for-one onto its S counterpart, except that BtsbMoney
                // becomes STotaltsbPayMoney alongside the two computed totals.
                tmpLS_ModifyShowViewModel01.Add(new ModifyShowViewModel01
                {
                    StsbYear = d.BtsbYear,
                    StsbApplyNo = d.BtsbApplyNo,
                    StsbDecideNo = d.BtsbDecideNo,
                    StsbPayYear = d.BtsbPayYear,
                    StsbPayNo = d.BtsbPayNo,
                    StsbApplySeq = d.BtsbApplySeq,
                    StsbDecideSeq = d.BtsbDecideSeq,
                    StsbPayeeNo = d.BtsbPayeeNo,
                    StsbPayeeName = d.BtsbPayeeName,
                    StsbOutlayCode = d.BtsbOutlayCode,
                    STotaltsbPayMoney = d.BtsbMoney,
                    STotaltsbEstimateMoney = d.STotaltsbEstimateMoney,
                    STotaltsbPreMoney = d.STotaltsbPreMoney,
                    StsbFinalKind = d.BtsbFinalKind,
                    StsbEstimateMoney = d.BtsbEstimateMoney,
                    StsbFee = d.BtsbFee,
                    StsbPreMoney = d.BtsbPreMoney,
                    StsbCash = d.BtsbCash,
                    StsbAccKind = d.BtsbAccKind,
                    StsbBgtSourceCode = d.BtsbBgtSourceCode,
                    StsbBgtDepCode = d.BtsbBgtDepCode,
                    StsbPlanCode = d.BtsbPlanCode,
                    StsbBizCode = d.BtsbBizCode,
                    Stsbtemp = d.Btsbtemp,
                    StsbGroupNo = d.BtsbGroupNo
                });
            }
        }
        #endregion

        #region setDefault & setDefault2：Default For tsbPayOffset Save ➔ Call by Detail Page Default
        /// <summary>
        /// Returns a new PayModify02DTO, so later assignments to its fields do not alter the
        /// argument. A null argument throws on the first field read.
        /// </summary>
        public PayModify02DTO setDefault(PayModify02DTO tmpselectForCopy)
        {
            Dictionary<string, string> getControlsValue = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(Panel2, getControlsValue);
            Dictionary<string, string> getFormView1Value = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(FormView1, getFormView1Value);

            // The A fields match the tsbPay record that GetData builds, the B fields hold the
            // detail row, and the C fields hold the two amounts and CacmNo1. Every value is copied
            // from the argument except the B outlay code.
            PayModify02DTO tsbPayOffsetEntity = new PayModify02DTO();//tsbPayOffset Key
            tsbPayOffsetEntity.AtsbYear = tmpselectForCopy.AtsbYear;
            tsbPayOffsetEntity.AtsbApplyNo = tmpselectForCopy.AtsbApplyNo;
            tsbPayOffsetEntity.AtsbDecideNo = tmpselectForCopy.AtsbDecideNo;
            tsbPayOffsetEntity.AtsbPayYear = tmpselectForCopy.AtsbPayYear;
            tsbPayOffsetEntity.AtsbPayNo = tmpselectForCopy.AtsbPayNo;

            tsbPayOffsetEntity.AtspPayMonth = tmpselectForCopy.AtspPayMonth;
            tsbPayOffsetEntity.AtspPayDay = tmpselectForCopy.AtspPayDay;
            tsbPayOffsetEntity.AtsbMarkDate = tmpselectForCopy.AtsbMarkDate;
            tsbPayOffsetEntity.AtsbMarkUnitNo = tmpselectForCopy.AtsbMarkUnitNo;
            tsbPayOffsetEntity.AtsbMarkUserNo = tmpselectForCopy.AtsbMarkUserNo;

            tsbPayOffsetEntity.AtsbWorkUnitNo = tmpselectForCopy.AtsbWorkUnitNo;
            tsbPayOffsetEntity.AtsbWorkUserNo = tmpselectForCopy.AtsbWorkUserNo;
            tsbPayOffsetEntity.AtsbMoney = tmpselectForCopy.AtsbMoney;
            tsbPayOffsetEntity.AtsbMemo = tmpselectForCopy.AtsbMemo;
            tsbPayOffsetEntity.AtsbSubMemo = tmpselectForCopy.AtsbSubMemo;

            tsbPayOffsetEntity.AtsbCreateDTime = tmpselectForCopy.AtsbCreateDTime;
            tsbPayOffsetEntity.AtsbCreateUser = tmpselectForCopy.AtsbCreateUser;
            tsbPayOffsetEntity.AtsbModifyDTime = tmpselectForCopy.AtsbModifyDTime;
            tsbPayOffsetEntity.AtsbModifyUser = tmpselectForCopy.AtsbModifyUser;
            tsbPayOffsetEntity.AtsbPassFlag = tmpselectForCopy.AtsbPassFlag;

            tsbPayOffsetEntity.AtsbPassDTime = tmpselectForCopy.AtsbPassDTime;
            tsbPayOffsetEntity.AtsbPassUser = tmpselectForCopy.AtsbPassUser;
            tsbPayOffsetEntity.AtsbProdVisaKind = tmpselectForCopy.AtsbProdVisaKind;
            tsbPayOffsetEntity.AisEtcPayment = tmpselectForCopy.AisEtcPayment;
            tsbPayOffsetEntity.AtsbGroupNo = tmpselectForCopy.AtsbGroupNo;
            tsbPayOffsetEntity.AtsbEtcPayWordNum = tmpselectForCopy.AtsbEtcPayWordNum;

            // tsbPayDtl Fields
            tsbPayOffsetEntity.BtsbYear = tmpselectForCopy.BtsbYear;//tsbPayApply Key
            tsbPayOffsetEntity.BtsbApplyNo = tmpselectForCopy.BtsbApplyNo;
            tsbPayOffsetEntity.BtsbDecideNo = tmpselectForCopy.BtsbDecideNo;
            tsbPayOffsetEntity.BtsbPayYear = tmpselectForCopy.BtsbPayYear;
            tsbPayOffsetEntity.BtsbPayNo = tmpselectForCopy.BtsbPayNo;

            tsbPayOffsetEntity.BtsbApplySeq = tmpselectForCopy.BtsbApplySeq;
            tsbPayOffsetEntity.BtsbDecideSeq = tmpselectForCopy.BtsbDecideSeq;
            tsbPayOffsetEntity.BtsbPayeeNo = tmpselectForCopy.BtsbPayeeNo;
            tsbPayOffsetEntity.BtsbPayeeName = tmpselectForCopy.BtsbPayeeName;
            tsbPayOffsetEntity.BtsbOutlayYear = tmpselectForCopy.BtsbOutlayYear;

            // The outlay code is the request value posted under the dropdown's ClientID, so it
            // reflects the current submission rather than the copied row. If no value exists under
            // that key, Request returns null and ToString throws.
            tsbPayOffsetEntity.BtsbOutlayCode = Request[ddloulOutlayCode.ClientID].ToString();

            tsbPayOffsetEntity.BtsbBgtSourceCode = tmpselectForCopy.BtsbBgtSourceCode;
            tsbPayOffsetEntity.BtsbAccKind = tmpselectForCopy.BtsbAccKind;
            tsbPayOffsetEntity.BtsbBgtDepCode = tmpselectForCopy.BtsbBgtDepCode;
            tsbPayOffsetEntity.BtsbBizCode = tmpselectForCopy.BtsbBizCode;
            tsbPayOffsetEntity.BtsbMoney = tmpselectForCopy.BtsbMoney;

            tsbPayOffsetEntity.BtsbMemo = tmpselectForCopy.BtsbMemo;
            tsbPayOffsetEntity.BtsbFinalKind = tmpselectForCopy.BtsbFinalKind;
            tsbPayOffsetEntity.BtsbFinalDate = tmpselectForCopy.BtsbFinalDate;
            tsbPayOffsetEntity.BFK_VisaNo = tmpselectForCopy.BFK_VisaNo;
            tsbPayOffsetEntity.BFK_DetailNo = tmpselectForCopy.BFK_DetailNo;

            tsbPayOffsetEntity.BtsbPlanCode = tmpselectForCopy.BtsbPlanCode;
            tsbPayOffsetEntity.BtsbExchNo = tmpselectForCopy.BtsbExchNo;
            tsbPayOffsetEntity.BtsbExchMakeDate = tmpselectForCopy.BtsbExchMakeDate;
            tsbPayOffsetEntity.BtsbExchPassDate = tmpselectForCopy.BtsbExchPassDate;
            tsbPayOffsetEntity.BtsbPayNoMapping = tmpselectForCopy.BtsbPayNoMapping;

            tsbPayOffsetEntity.CtsbMoney = tmpselectForCopy.CtsbMoney;//動支
            tsbPayOffsetEntity.CtsbMoney1 = tmpselectForCopy.CtsbMoney1;//應付款項
            tsbPayOffsetEntity.CacmNo1 = tmpselectForCopy.CacmNo1;

            return tsbPayOffsetEntity;
        }
        /// <summary>
        /// Builds the same offset DTO as setDefault, but from the loaded PayModify01DTO rows, where
        /// C fields hold the record and D fields the detail, matching on DtsbDecideSeq.
        /// </summary>
        public PayModify02DTO setDefault2(int tmptsbDecideSeq)
        {
            // FirstOrDefault takes the first row with that decide sequence. If none matches,
            // selectForCopy is null and the next line throws NullReferenceException.
            PayModify01DTO selectForCopy = PayModify01DTO.Where(x => x.DtsbDecideSeq == tmptsbDecideSeq).FirstOrDefault();
            PayModify02DTO tsbPayOffsetEntity = new PayModify02DTO();
            // A zero year falls back to the session year parsed by ToolsFun.StrFun.atoi. The apply
            // number, decide number and pay number have no fallback and are copied even when zero.
            tsbPayOffsetEntity.AtsbYear = selectForCopy.CtsbYear == 0 ? ToolsFun.StrFun.atoi(Session["default_Year"]) : selectForCopy.CtsbYear;
            tsbPayOffsetEntity.AtsbApplyNo = selectForCopy.CtsbApplyNo;
            tsbPayOffsetEntity.AtsbDecideNo = selectForCopy.CtsbDecideNo;
            tsbPayOffsetEntity.AtsbPayYear = selectForCopy.CtsbPayYear == 0 ? ToolsFun.StrFun.atoi(Session["default_Year"]) : selectForCopy.CtsbPayYear;
            tsbPayOffsetEntity.AtsbPayNo = selectForCopy.CtsbPayNo;

            tsbPayOffsetEntity.AtspPayMonth = selectForCopy.CtspPayMonth;
            tsbPayOffsetEntity.AtspPayDay = selectForCopy.CtspPayDay;
            tsbPayOffsetEntity.AtsbMarkDate = selectForCopy.CtsbMarkDate;
            tsbPayOffsetEntity.AtsbMarkUnitNo = selectForCopy.CtsbMarkUnitNo;
            tsbPayOffsetEntity.AtsbMarkUserNo = selectForCopy.CtsbMarkUserNo;

            tsbPayOffsetEntity.AtsbWorkUnitNo = selectForCopy.CtsbWorkUnitNo;
            tsbPayOffsetEntity.AtsbWorkUserNo = selectForCopy.CtsbWorkUserNo;
            tsbPayOffsetEntity.AtsbMoney = selectForCopy.CtsbMoney;
            tsbPayOffsetEntity.AtsbMemo = selectForCopy.CtsbMemo;
            tsbPayOffsetEntity.AtsbSubMemo = selectForCopy.CtsbSubMemo;

            tsbPayOffsetEntity.AtsbCreateDTime = selectForCopy.CtsbCreateDTime;
            tsbPayOffsetEntity.AtsbCreateUser = selectForCopy.CtsbCreateUser;
            tsbPayOffsetEntity.AtsbModifyDTime = selectForCopy.CtsbModifyDTime;
            tsbPayOffsetEntity.AtsbModifyUser = selectForCopy.CtsbModifyUser;
            tsbPayOffsetEntity.AtsbPassFlag = selectForCopy.CtsbPassFlag;

            tsbPayOffsetEntity.AtsbPassDTime = selectForCopy.CtsbPassDTime;
            tsbPayOffsetEntity.AtsbPassUser = selectForCopy.CtsbPassUser;
            tsbPayOffsetEntity.AtsbProdVisaKind = selectForCopy.CtsbProdVisaKind;
            tsbPayOffsetEntity.AisEtcPayment = selectForCopy.CisEtcPayment;
            tsbPayOffsetEntity.AtsbGroupNo = selectForCopy.CtsbGroupNo;
            tsbPayOffsetEntity.AtsbEtcPayWordNum = selectForCopy.CtsbEtcPayWordNum;

            tsbPayOffsetEntity.BtsbYear = selectForCopy.DtsbYear;
            tsbPayOffsetEntity.BtsbApplyNo = selectForCopy.DtsbApplyNo;
            tsbPayOffsetEntity.BtsbDecideNo = selectForCopy.DtsbDecideNo;
            // The detail pay year and pay number copy the header values already resolved above
            // rather than the D fields, so record and detail carry the same pay key; these lines
            // must stay after the header assignments. For example, CtsbPayYear 0 with a session
            // year parsing to 5 gives 5 for both.
            tsbPayOffsetEntity.BtsbPayYear = tsbPayOffsetEntity.AtsbPayYear;
            tsbPayOffsetEntity.BtsbPayNo = tsbPayOffsetEntity.AtsbPayNo;

            tsbPayOffsetEntity.BtsbApplySeq = selectForCopy.DtsbApplySeq;
            tsbPayOffsetEntity.BtsbDecideSeq = selectForCopy.DtsbDecideSeq;
            tsbPayOffsetEntity.BtsbPayeeNo = selectForCopy.DtsbPayeeNo;
            tsbPayOffsetEntity.BtsbPayeeName = selectForCopy.DtsbPayeeName;
            tsbPayOffsetEntity.BtsbOutlayYear = selectForCopy.DtsbOutlayYear;

            // The outlay code comes from the posted dropdown value, the same source used in
            // setDefault.
            tsbPayOffsetEntity.BtsbOutlayCode = Request[ddloulOutlayCode.ClientID].ToString();

            // Unlike setDefault, this does not set the B money, memo, final kind and date, visa
            // and detail numbers, exchange fields or pay-number mapping, which keep the values of
            // a new PayModify02DTO.
            tsbPayOffsetEntity.BtsbPlanCode = selectForCopy.DtsbPlanCode;
            tsbPayOffsetEntity.BtsbBgtDepCode = selectForCopy.DtsbBgtDepCode;
            tsbPayOffsetEntity.BtsbBgtSourceCode = selectForCopy.DtsbBgtSourceCode;
            tsbPayOffsetEntity.BtsbAccKind = selectForCopy.DtsbAccKind;
            tsbPayOffsetEntity.BtsbBizCode = selectForCopy.DtsbBizCode;

            // The detail money values fill the C amount fields.
            tsbPayOffsetEntity.CtsbMoney = selectForCopy.DtsbMoney;
            tsbPayOffsetEntity.CtsbMoney1 = selectForCopy.DtsbMoney1;
            tsbPayOffsetEntity.CacmNo1 = selectForCopy.DacmNo1;

            return tsbPayOffsetEntity;
        }
        #endregion

        #region 變項宣告
        /// <summary>
        /// Starts at 0; the methods here read the year from Session instead of this field.
        /// </summary>
        public int default_Year = 0;
        private string sFormStatus1 = "";
        #endregion

        /// <summary>
        /// Returns the group's pay amount from STotaltsbPayMoney, which setShowData fills from the
        /// grouped BtsbMoney key, so it is not a sum across rows. The text is converted by
        /// ConverMoney.
        /// </summary>
        private decimal GetTotalPayMoney(ModifyShowViewModel01 x)
        {
            return ConverMoney(x.STotaltsbPayMoney);
        }

    }
}
