<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="showExchNo.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.showExchNo" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>傳票號碼</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="lbltitle" runat="server" Text="核銷明細傳票號碼" /></h3>
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="False" EmptyDataText="無核銷明細">
            <Columns>
                <asp:BoundField HeaderText="核定明細" DataField="BtsbDecideSeq" />
                <asp:BoundField HeaderText="受款人" DataField="BtsbPayeeName" />
                <asp:BoundField HeaderText="金額" DataField="BtsbMoney" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="簽證號碼" DataField="WordNumDetail" />
                <asp:BoundField HeaderText="傳票號碼" DataField="BtsbExchNo" />
                <asp:BoundField HeaderText="製票日" DataField="BtsbExchMakeDate" DataFormatString="{0:yyyy/MM/dd}" />
                <asp:BoundField HeaderText="核准日" DataField="BtsbExchPassDate" DataFormatString="{0:yyyy/MM/dd}" />
            </Columns>
        </asp:GridView>
        <h3>沖銷預撥傳票號碼</h3>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" EmptyDataText="無沖銷預撥">
            <Columns>
                <asp:BoundField HeaderText="預撥號" DataField="StsbPrePayNo" />
                <asp:BoundField HeaderText="核定明細" DataField="StsbDecideSeq" />
                <asp:BoundField HeaderText="沖銷金額" DataField="StsbPreMoney" DataFormatString="{0:#,0}" />
                <asp:BoundField HeaderText="簽證號碼" DataField="WordNumDetail" />
                <asp:BoundField HeaderText="傳票號碼" DataField="StsbExchNo1" />
                <asp:BoundField HeaderText="製票日" DataField="StsbExchMakeDate1" DataFormatString="{0:yyyy/MM/dd}" />
                <asp:BoundField HeaderText="核准日" DataField="StsbExchPassDate1" DataFormatString="{0:yyyy/MM/dd}" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
