<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayPrintoffset.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.PayPrintoffset" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>沖銷列印</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="lbltitle" runat="server" Text="沖銷列印" /></h3>
        年度 <asp:Label ID="lbltsbYear" runat="server" />
        會簽號 <asp:Label ID="lbltsbApplyNo" runat="server" />
        核定號 <asp:Label ID="lbltsbDecideNo" runat="server" />
        核銷號 <asp:Label ID="lbltsbPayNo" runat="server" />
        核銷年度 <asp:Label ID="lbltsbPayYear" runat="server" />
        <asp:FormView ID="FormView1" runat="server">
            <ItemTemplate>
                申請文號 <asp:Label ID="lbltsbApplyWordNum" runat="server" />
                沖銷明細 <asp:DropDownList ID="ddlPayoffset" runat="server" />
                <input type="button" value="列印" onclick="window.print()" />
                <asp:RadioButtonList ID="RdbSelect" runat="server" RepeatDirection="Horizontal">
                    <asp:ListItem Value="支出憑證黏存單" Selected="True" />
                    <asp:ListItem Value="黏存單Log" />
                </asp:RadioButtonList>
                <asp:Button ID="btnExcel" runat="server" ClientIDMode="Static" Text="匯出Excel" OnClick="btnExcel_Click" />
            </ItemTemplate>
        </asp:FormView>
    </form>
</body>
</html>
