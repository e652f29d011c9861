<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayPrint2.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.PayPrint2" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>核銷列印</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="lbltitle" runat="server" Text="核銷列印" /></h3>
        年度 <asp:Label ID="lbltsbYear" runat="server" />
        會簽號 <asp:Label ID="lbltsbApplyNo" runat="server" />
        核定號 <asp:Label ID="lbltsbDecideNo" runat="server" />
        核銷號 <asp:Label ID="lbltsbPayNo" runat="server" />
        核銷年度 <asp:Label ID="lbltsbPayYear" runat="server" />
        <asp:FormView ID="FormView1" runat="server">
            <ItemTemplate>
                申請文號 <asp:Label ID="lbltsbApplyWordNum" runat="server" />
                核銷明細 <asp:DropDownList ID="ddlPayDtl" runat="server" />
            </ItemTemplate>
        </asp:FormView>
        <input type="button" value="列印" onclick="window.print()" />
    </form>
</body>
</html>
