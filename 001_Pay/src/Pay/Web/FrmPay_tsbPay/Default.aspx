<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.Default" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>核銷資料查詢</title>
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

        // Sets or clears the pass flag of each listed payment (row title: year_applyNo_decideNo_payNo_payYear) through ajax02.
        function setPass() {
            var list = [];
            var rows = document.querySelectorAll('#GridView1 tr[title]');
            for (var i = 0; i < rows.length; i++) {
                var keys = rows[i].title.split('_');
                if (keys[3] == '0') continue;
                list.push({ ApplyNo: keys[1], DecideNo: keys[2], PayNo: keys[3], tsbPayYear: keys[4], IsCheck: String(rows[i].querySelector('input[type=checkbox]').checked), tsbPassDTime: rows[i].querySelector('input[type=text]').value });
            }
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'ajax02.aspx');
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.onload = function () { alert(JSON.parse(xhr.responseText).msg); location.reload(); };
            xhr.send('Array=' + encodeURIComponent(JSON.stringify(list)));
            return false;
        }
    </script>
</body>
</html>
