<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="selectPrePay.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.selectPrePay" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>選擇預撥</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="txtReturnData" runat="server" Style="display: none;" />
        <asp:TextBox ID="txtMessage" runat="server" Style="display: none;" />
        <asp:TextBox ID="txtTotaltsbPreMoney" runat="server" Style="display: none;" />
        <h3><asp:Label ID="lbltitle" runat="server" Text="選擇沖抵預撥" /></h3>
        <input type="hidden" id="hdfMenuID" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False">
            <Columns>
                <asp:TemplateField HeaderText="選取">
                    <ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="預撥號">
                    <ItemTemplate><asp:Label ID="lblStsbPrePayNo" runat="server" Text='<%# Eval("StsbPrePayNo") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="預撥日期" DataField="StsbMarkDate" DataFormatString="{0:yyyy/MM/dd}" />
                <asp:BoundField HeaderText="預撥金額" DataField="SBtsbMoney" DataFormatString="{0:#,0}" />
                <asp:TemplateField HeaderText="餘額">
                    <ItemTemplate><asp:Label ID="lblSbalance" runat="server" Text='<%# string.Format("{0:#,0}", Eval("Sbalance")) %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="沖抵金額">
                    <ItemTemplate><asp:TextBox ID="txtStsbPreMoney" runat="server" autocomplete="off" Text="0" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField Visible="False">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbYear" runat="server" Text='<%# Eval("StsbYear") %>' />
                        <asp:Label ID="lblStsbApplyNo" runat="server" Text='<%# Eval("StsbApplyNo") %>' />
                        <asp:Label ID="lblStsbDecideNo" runat="server" Text='<%# Eval("StsbDecideNo") %>' />
                        <asp:Label ID="lblStsbPrePayYear" runat="server" Text='<%# Eval("StsbPrePayYear") %>' />
                        <asp:Label ID="lblStsbApplySeq" runat="server" Text='<%# Eval("StsbApplySeq") %>' />
                        <asp:Label ID="lblStsbDecideSeq" runat="server" Text='<%# Eval("StsbDecideSeq") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="divPagination" runat="server" />
        <asp:Button ID="btnReturnSelectData" runat="server" OnClick="btnReturnSelectData_Click" Text="確定" />
    </form>
</body>
</html>
