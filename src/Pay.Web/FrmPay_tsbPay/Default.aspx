<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.Default" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>核銷資料查詢</title>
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
        <input type="hidden" id="hdfMenuID" runat="server" />
        <input type="hidden" id="hdfRptMenuID" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="pnlSearch" runat="server">
            申請文號 <asp:TextBox ID="txtAtsbApplyWordNum" runat="server" />
            分項計畫 <asp:DropDownList ID="ddlAtsbPlanCode" runat="server" />
            承辦人 <asp:TextBox ID="txtCtsbWorkUserNo" runat="server" />
            摘要 <asp:TextBox ID="txtCtsbMemo" runat="server" />
            承辦單位 <asp:DropDownList ID="ddlCtsbWorkUnitNo" runat="server" />
            月份 <asp:DropDownList ID="ddlCtsbMarkDate" runat="server" />
            審核 <asp:DropDownList ID="ddlCtsbPassFlag" runat="server">
                <asp:ListItem Value="" Text="..............." />
                <asp:ListItem Value="0" Text="未審核" />
                <asp:ListItem Value="1" Text="已審核" />
            </asp:DropDownList>
        </asp:Panel>
        <asp:Button ID="btnSearch" runat="server" Text="查詢" OnClick="btnSearch_Click" />
        <asp:Button ID="btnSearch2" runat="server" Text="依月份及審核篩選" OnClick="btnSearch2_Click" />
        <asp:Button ID="btnSearchClear" runat="server" Text="清除" OnClick="btnSearchClear_Click" />
        <asp:Button ID="btnsetPass" runat="server" Text="審核存檔" OnClientClick="return setPass();" UseSubmitBehavior="false" />
        <input type="button" value="傳票號碼" onclick="openSelected('showExchNo.aspx')" />
        <input type="button" value="核銷列印" onclick="openSelected('PayPrint2.aspx')" />
        <input type="button" value="沖銷列印" onclick="openSelected('PayPrintoffset.aspx')" />
        <input type="button" value="新增核銷" onclick="openModify('Add')" />
        <input type="button" value="修改核銷" onclick="openModify('Edit')" />
        <input type="button" value="刪除核銷" onclick="openModify('Delete&formStatus1=Delete')" />
        <input type="button" value="檢視核銷" onclick="openModify('Delete')" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField HeaderText="選取">
                    <ItemTemplate><asp:HyperLink ID="hlkSelect" runat="server" Text="選取" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="申請文號">
                    <ItemTemplate><%# Eval("AtsbApplyWordNum") %> <asp:Label ID="lblAtsbLastApplyWordNum" runat="server" Text='<%# "(" + Eval("AtsbLastApplyWordNum") + ")" %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="核銷號" DataField="CtsbPayNo" />
                <asp:TemplateField HeaderText="分項計畫">
                    <ItemTemplate><%# PlanCodeFormat(Eval("AtsbPlanCode") + "", Eval("AtsbBgtYear") + "") %></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="受補助單位" DataField="AtsbTrustSubsidyName" />
                <asp:TemplateField HeaderText="承辦單位">
                    <ItemTemplate><%# DepParNameFormat((Eval("BtsbWorkUnitNo") ?? Eval("CtsbWorkUnitNo")) + "") %></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="摘要" DataField="CtsbMemo" />
                <asp:BoundField HeaderText="核銷金額" DataField="CtsbMoney" DataFormatString="{0:#,0}" />
                <asp:TemplateField HeaderText="審核">
                    <ItemTemplate>
                        <asp:CheckBox ID="chkCtsbPassFlag" runat="server" Checked='<%# Eval("CtsbPassFlag") + "" == "1" %>' />
                        <asp:TextBox ID="txtCtsbPassDTime" runat="server" Text='<%# PassDateFormat(Eval("CtsbPassDTime") + "", Eval("CtsbPassFlag") + "") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="divPagination" runat="server" />
    </form>
    <script type="text/javascript">
        // Page links from divPagination's attributes: the page reads pageIndex from the query string.
        (function () {
            var div = document.getElementById('divPagination');
            var pages = Math.ceil(div.getAttribute('ItemsCount') / div.getAttribute('PageSize')), index = +div.getAttribute('PageIndex');
            var url = location.href.replace(/[?&](pageIndex|selectedIndex)=\d*/gi, '').replace(/&WIN=0/g, '').replace(/^([^?]*)&/, '$1?');
            for (var i = 0; i < pages; i++)
                div.innerHTML += i == index ? ' <b>' + (i + 1) + '</b>' : ' <a href="' + url + (url.indexOf('?') < 0 ? '?' : '&') + 'pageIndex=' + i + '">' + (i + 1) + '</a>';
        })();

        // Sets or clears the pass flag of each listed payment whose tick or pass date was changed (row title:
        // year_applyNo_decideNo_payNo_payYear) through ajax02, then shows the list again with its search.
        function setPass() {
            var list = [];
            var rows = document.querySelectorAll('#GridView1 tr[title]');
            for (var i = 0; i < rows.length; i++) {
                var keys = rows[i].title.split('_');
                var check = rows[i].querySelector('input[type=checkbox]'), date = rows[i].querySelector('input[type=text]');
                if (keys[3] == '0' || (check.checked == check.defaultChecked && date.value == date.defaultValue)) continue;
                list.push({ ApplyNo: keys[1], DecideNo: keys[2], PayNo: keys[3], tsbPayYear: keys[4], IsCheck: String(check.checked), tsbPassDTime: date.value });
            }
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'ajax02.aspx');
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.onload = function () { alert(JSON.parse(xhr.responseText).msg); location.href = location.href.replace(/&WIN=0/g, '') + '&WIN=0'; };
            xhr.send('Array=' + encodeURIComponent(JSON.stringify(list)));
            return false;
        }

        // Opens a page of the selected row with its keys (Keys JSON), under the list's report menu.
        function openSelected(page) {
            var row = document.querySelectorAll('#GridView1 tr[title]')[+document.getElementById('divPagination').getAttribute('SelectedIndex')];
            if (!row) return;
            var k = row.title.split('_');
            var keys = { BtsbYear: +k[0], BtsbApplyNo: +k[1], BtsbDecideNo: +k[2], CtsbPayNo: +k[3], CtsbPayYear: +k[4], BtsbPrePayYear: +k[4] };
            window.open(page + '?MenuID=' + encodeURIComponent(document.getElementById('hdfRptMenuID').value) + '&Keys=' + encodeURIComponent(JSON.stringify(keys)));
        }

        // Opens Modify in a Kendo window for the selected row: a new payment of its decision (Add), or its payment
        // to edit, delete or view (view is the read-only Delete mode, without formStatus1=Delete).
        function openModify(status) {
            var row = document.querySelectorAll('#GridView1 tr[title]')[+document.getElementById('divPagination').getAttribute('SelectedIndex')];
            if (!row) return;
            var k = row.title.split('_');
            if (status != 'Add' && k[3] == '0') { alert('此筆尚無核銷資料'); return; }
            var keys = { BtsbYear: +k[0], BtsbApplyNo: +k[1], BtsbDecideNo: +k[2], CtsbPayNo: +k[3], CtsbPayYear: +k[4] };
            MyLibraryJs.JqPluginExt.fnKendoWindowOpen('Modify', 'Modify.aspx?MenuID=' + encodeURIComponent(document.getElementById('hdfMenuID').value)
                + '&formStatus=' + status + '&Keys=' + encodeURIComponent(JSON.stringify(keys)), '核銷資料');
        }
    </script>
</body>
</html>
