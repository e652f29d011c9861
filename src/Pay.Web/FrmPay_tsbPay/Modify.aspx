<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Modify.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.Modify" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>核銷資料維護</title>
    <style type="text/css">
        .k-window { position: fixed; display: flex; flex-direction: column; background: #fff; border: 1px solid #888; }
        .k-window-content { flex: 1; } .k-content-frame { width: 100%; height: 100%; border: 0; }
        .k-overlay { position: fixed; top: 0; left: 0; width: 100%; height: 100%; background: #000; opacity: .3; }
    </style>
    <script src="../Scripts/jquery.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.core.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.userevents.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.draganddrop.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.popup.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.html.base.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.html.icon.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.icons.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.html.button.min.js" type="text/javascript"></script>
    <script src="../Scripts/kendo/kendo.window.min.js" type="text/javascript"></script>
    <script src="MyLibraryJs.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="lbltitle" runat="server" Text="核銷資料新增作業" /></h3>
        <asp:FormView ID="FormView1" runat="server" OnDataBound="FormView1_DataBound">
            <ItemTemplate>
                會簽系統號 <asp:TextBox ID="txtAtsbApplyNo" runat="server" Text='<%# Eval("AtsbApplyNo") %>' />
                動支編號 <asp:TextBox ID="txtAtsbApplyWordNum" runat="server" Text='<%# Eval("AtsbApplyWordNum") %>' />
                受補助單位 <asp:TextBox ID="txtAtsbTrustSubsidyName" runat="server" Text='<%# Eval("AtsbTrustSubsidyName") %>' />
                分項計畫 <asp:DropDownList ID="ddlAtsbPlanCode" runat="server" /><br />
                核定號 <asp:TextBox ID="txtBtsbDecideNo" runat="server" Text='<%# Eval("BtsbDecideNo") %>' />
                核定日期 <asp:TextBox ID="txtBtsbDecideDate" runat="server" Text='<%# Eval("BtsbDecideDate") is DateTime ? shareFunction01.fun01.Converto_ROCstring((DateTime)Eval("BtsbDecideDate")) : "" %>' />
                核定金額 <asp:TextBox ID="txtBtsbMoney" runat="server" Text='<%# Eval("BtsbMoney", "{0:0}") %>' />
                項次 <asp:TextBox ID="txtDtsbApplySeq" runat="server" Text='<%# Eval("DtsbApplySeq") %>' /><br />
                核銷號 <asp:TextBox ID="txtCtsbPayNo" runat="server" Text='<%# Eval("CtsbPayNo") %>' data-payyear='<%# (int)Eval("CtsbPayYear") == 0 ? Eval("CtsbYear") : Eval("CtsbPayYear") %>' />
                登錄日期 <asp:TextBox ID="txtCtsbMarkDate" runat="server" Text='<%# Eval("CtsbMarkDate") is DateTime ? shareFunction01.fun01.Converto_ROCstring((DateTime)Eval("CtsbMarkDate")) : "" %>' />
                承辦單位 <asp:DropDownList ID="ddlCtsbWorkUnitNo" runat="server" />
                承辦人 <asp:TextBox ID="txtCtsbWorkUserNo" runat="server" Text='<%# Eval("CtsbWorkUserNo") %>' /><br />
                摘要 <asp:TextBox ID="txtCtsbMemo" runat="server" Text='<%# Eval("CtsbMemo") %>' Width="400" />
                <span id="btnChoosePhrase"></span>
                核銷金額 <asp:TextBox ID="txtCtsbMoney" runat="server" Text='<%# Eval("CtsbMoney", "{0:0}") %>' />
                <asp:CheckBox ID="chkIstsbInterest" runat="server" Text="利息" /><br />
                分組號 <asp:TextBox ID="txtCtsbGroupNo" runat="server" Text='<%# Eval("CtsbGroupNo") %>' />
                ETC文號 <asp:TextBox ID="txtCtsbEtcPayWordNum" runat="server" Text='<%# Eval("CtsbEtcPayWordNum") %>' />
                <asp:RadioButtonList ID="RdbCPayKind" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                    <asp:ListItem Value="0" Text="一般" />
                    <asp:ListItem Value="1" Text="請購卡" />
                    <asp:ListItem Value="2" Text="其他付款" />
                </asp:RadioButtonList>
            </ItemTemplate>
        </asp:FormView>
        <asp:Panel ID="Panel2" runat="server">
            <fieldset>
                <legend>核銷明細</legend>
                <asp:TextBox ID="txtEStsbYear" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEStsbApplyNo" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEStsbDecideNo" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEStsbPayYear" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEStsbPayNo" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEStsbApplySeq" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEStsbDecideSeq" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtEselectEstimateData" runat="server" Style="display: none;" />
                <asp:TextBox ID="txtselectPrepayData" runat="server" Style="display: none;" />
                核定明細 <asp:DropDownList ID="ddlApplyDtlData" runat="server" onchange="loadLine(this.value)">
                    <asp:ListItem Value="" Text="" />
                </asp:DropDownList>
                受款人代碼 <asp:TextBox ID="txtEtsbPayeeNo" runat="server" />
                受款人 <asp:TextBox ID="txtEtsbPayeeName" runat="server" />
                核定金額 <asp:TextBox ID="txtEDectsbMoney" runat="server" ReadOnly="true" /><br />
                用途別 <asp:DropDownList ID="ddloulOutlayCode" runat="server" />
                會計科目 <asp:DropDownList ID="ddlEcodAccKindName" runat="server" />
                經費來源 <asp:DropDownList ID="ddlEcodBgtOrigin" runat="server" />
                預算單位 <asp:DropDownList ID="ddlEcodDepartName" runat="server" />
                業務別 <asp:DropDownList ID="ddlcodBiz" runat="server" /><br />
                核銷金額 <asp:TextBox ID="txtESTotaltsbPayMoney" runat="server" onchange="calcLine()" />
                沖抵估列 <asp:TextBox ID="txtESTotaltsbEstimateMoney" runat="server" ReadOnly="true" />
                <input type="button" value="選擇估列" onclick="pickOffset('selectEstimate')" />
                請款手續費 <asp:TextBox ID="txtESTotaltsbFee" runat="server" ReadOnly="true" />
                沖抵預撥 <asp:TextBox ID="txtESTotaltsbPreMoney" runat="server" ReadOnly="true" />
                <input type="button" value="選擇預撥" onclick="pickOffset('selectPrePay')" />
                請款現額 <asp:TextBox ID="txtESTotaltsbCash" runat="server" ReadOnly="true" /><br />
                分組號 <asp:TextBox ID="txtEtsbGroupNo" runat="server" />
                備註 <asp:TextBox ID="txtEtsbtemp" runat="server" />
                <asp:CheckBox ID="chkEStsbFinalKind" runat="server" Text="末期" />
                <asp:Button ID="btnAddDtl" runat="server" Text="新增明細" OnClick="btnAddDtl_Click" />
                <asp:Button ID="btnModifyDtl" runat="server" Text="修改明細" OnClick="btnModifyDtl_Click" />
                <asp:Button ID="btnDeleteDtl" runat="server" Text="刪除明細" OnClick="btnDeleteDtl_Click" />
            </fieldset>
        </asp:Panel>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" OnRowCreated="GridView1_RowCreated">
            <Columns>
                <asp:TemplateField HeaderText="No" />
                <asp:TemplateField>
                    <ItemTemplate><a href="javascript:void(0)" onclick="loadLine(null, this)" data-line="<%# HttpUtility.HtmlAttributeEncode(Newtonsoft.Json.JsonConvert.SerializeObject(Container.DataItem)) %>">選取</a></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="分行號碼" DataField="StsbDecideSeq" />
                <asp:BoundField HeaderText="受款人" DataField="StsbPayeeName" />
                <asp:BoundField HeaderText="用途別" DataField="StsbOutlayCode" />
                <asp:BoundField HeaderText="核銷金額" DataField="STotaltsbPayMoney" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="沖抵估列" DataField="STotaltsbEstimateMoney" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="沖抵預撥" DataField="STotaltsbPreMoney" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="請款手續費" DataField="StsbFee" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="請款現額" DataField="StsbCash" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="末期" DataField="StsbFinalKind" />
            </Columns>
        </asp:GridView>
        <asp:Panel ID="divPagination" runat="server" />
        <asp:Panel ID="Panel1" runat="server">
            <asp:Button ID="btnSave" runat="server" Text="存檔" OnClick="btnSave_Click" />
            <asp:Button ID="btnDelete" runat="server" Text="刪除" OnClick="btnDel_Click" OnClientClick="return confirm('確定刪除？');" />
            <asp:Button ID="btnClose" runat="server" Text="關閉" OnClientClick="parent.MyLibraryJs.JqPluginExt.fnKendoWindowClose(); return false;" />
        </asp:Panel>
    </form>
    <script type="text/javascript">
        function field(id, value) { var e = $('[id$=' + id + ']'); return value === undefined ? e.val() : e.val(value); }

        // Fills the line editor: for a decision item chosen in ddlApplyDtlData (seq), or for a grid
        // row (link) to modify or delete; ajax01 gives the item's keys, payee, money and outlay codes.
        function loadLine(seq, link) {
            var row = link ? $(link).data('line') : null;
            if (row) seq = row.StsbDecideSeq;
            if (!seq) return;
            $.getJSON('ajax01.aspx', { ApplyNo: field('txtAtsbApplyNo'), DecideNo: field('txtBtsbDecideNo'), DecideSeq: seq }, function (r) {
                if (!r.success) { alert(r.msg); return; }
                var d = r.tsbDecideDtlDTO;
                var pay = $('[id$=txtCtsbPayNo]');
                var line = row || { StsbYear: d.tsbYear, StsbApplyNo: d.tsbApplyNo, StsbDecideNo: d.tsbDecideNo, StsbPayYear: pay.attr('data-payyear'), StsbPayNo: pay.val(),
                    StsbApplySeq: d.tsbApplySeq, StsbDecideSeq: d.tsbDecideSeq, StsbPayeeNo: d.tsbPayeeNo, StsbPayeeName: d.tsbPayeeName, StsbOutlayCode: d.tsbOutlayCode,
                    STotaltsbPayMoney: d.tsbMoney, Stsbtemp: '', StsbGroupNo: '', StsbFinalKind: '0' };
                $.each(['Year', 'ApplyNo', 'DecideNo', 'PayYear', 'PayNo', 'ApplySeq', 'DecideSeq'], function () { field('txtEStsb' + this, line['Stsb' + this]); });
                field('ddlApplyDtlData', line.StsbDecideSeq);
                field('txtEtsbPayeeNo', line.StsbPayeeNo); field('txtEtsbPayeeName', line.StsbPayeeName);
                field('txtEDectsbMoney', d.tsbMoney); field('txtESTotaltsbPayMoney', line.STotaltsbPayMoney);
                fillOutlay(r.codOutlayCodeItem, line.StsbOutlayCode);
                field('ddlEcodAccKindName', d.tsbAccKind); field('ddlEcodBgtOrigin', d.tsbBgtSourceCode); field('ddlEcodDepartName', d.tsbBgtDepCode); field('ddlcodBiz', d.tsbBizCode);
                field('txtEtsbtemp', line.Stsbtemp); field('txtEtsbGroupNo', line.StsbGroupNo);
                $('[id$=chkEStsbFinalKind]').prop('checked', line.StsbFinalKind == '1');
                $.each(['txtEselectEstimateData', 'txtselectPrepayData', 'txtESTotaltsbEstimateMoney', 'txtESTotaltsbPreMoney'], function () { field(this, ''); });
                calcLine();
            });
        }

        function fillOutlay(codes, value) {
            var outlay = $('#ddloulOutlayCode').empty();
            $.each(codes || [], function () { outlay.append($('<option/>', { value: this.Ivalue, text: this.IText })); });
            outlay.val(value);
        }

        // A postback keeps the line in the editor but not the outlay codes only this script adds:
        // fill them again from ajax01, with the code that was posted selected.
        $(function () {
            var seq = field('txtEStsbDecideSeq');
            if (seq) $.getJSON('ajax01.aspx', { ApplyNo: field('txtEStsbApplyNo'), DecideNo: field('txtEStsbDecideNo'), DecideSeq: seq }, function (r) {
                if (r.success) fillOutlay(r.codOutlayCodeItem, '<%= HttpUtility.JavaScriptStringEncode(Request.Form[ddloulOutlayCode.UniqueID]) %>');
            });
        });

        // Fee = line money less the estimates offset; cash = line money less the prepayments offset.
        function calcLine() {
            var money = +field('txtESTotaltsbPayMoney') || 0;
            field('txtESTotaltsbFee', money - (+field('txtESTotaltsbEstimateMoney') || 0));
            field('txtESTotaltsbCash', money - (+field('txtESTotaltsbPreMoney') || 0));
        }

        // Opens the estimate (selectEstimate) or prepayment (selectPrePay) picker for the line; what
        // it returns fills the line's offsets.
        function pickOffset(page) {
            var k = {}; $.each(['Year', 'ApplyNo', 'DecideNo', 'PayYear', 'PayNo', 'ApplySeq', 'DecideSeq'], function () { k[this] = +field('txtEStsb' + this); });
            if (!k.DecideSeq) { alert('請先選擇核定明細'); return; }
            var estimate = page == 'selectEstimate';
            var keys = estimate ? { AtsbYear: k.Year, AtsbApplyNo: k.ApplyNo, AtsbDecideNo: k.DecideNo, AtsbApplySeq: k.ApplySeq, AtsbDecideSeq: k.DecideSeq, BtsbPayNo: k.PayNo }
                : { BtsbYear: k.Year, BtsbApplyNo: k.ApplyNo, BtsbDecideNo: k.DecideNo, BtsbPrePayYear: k.Year, BtsbApplySeq: k.ApplySeq, BtsbDecideSeq: k.DecideSeq, CtsbPayNo: k.PayNo };
            MyLibraryJs.JqPluginExt.fnKendoWindowOpen(page, page + '.aspx?Keys=' + encodeURIComponent(JSON.stringify(keys)), estimate ? '選擇估列' : '選擇預撥', function (picked) {
                var data = picked.find('[id$=txtReturnData]').val();
                if (!data) return;
                field(estimate ? 'txtEselectEstimateData' : 'txtselectPrepayData', data);
                field(estimate ? 'txtESTotaltsbEstimateMoney' : 'txtESTotaltsbPreMoney', picked.find(estimate ? '[id$=txtTotaltsbEstimateMoney]' : '[id$=txtTotaltsbPreMoney]').val());
                calcLine();
            });
        }
    </script>
</body>
</html>
