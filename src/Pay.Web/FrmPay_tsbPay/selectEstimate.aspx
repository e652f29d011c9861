<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="selectEstimate.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.selectEstimate" EnableEventValidation="false" MasterPageFile="~/BaseKendoCancel.Master" %>

<%@ Register Assembly="System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35" Namespace="System.Web.UI" TagPrefix="asp" %>
<%@ Import Namespace="Pay.Domain.DTOs" %>

<asp:Content ID="content1" runat="server" ContentPlaceHolderID="head">
    <script src="/Scripts/jquery.min.js" type="text/javascript"></script>


    <style type="text/css">
        .checkbox label:after {
            clear: both;
            display: block;
            font-size: 10px;
            color: #ff0000;
            font-weight: bold;
            content: "＊";
        }
    </style>

    <script type="text/javascript">
        $(function () { $('#Copy-to-All').change(function () { $('.Copy-to-Members input').prop('checked', this.checked); }); });
        // Ticks the row whose amount is being typed when the amount is above zero.
        function CheckSubmited() { var box = event.target; $(box).closest('tr').find('.Copy-to-Members input').prop('checked', +box.value.replace(/,/g, '') > 0); }
    </script>
</asp:Content>

<asp:Content ID="content2" runat="server" ContentPlaceHolderID="MainContent">
    <form id="form1" runat="server">


        <asp:TextBox ID="txtReturnData" runat="server" Style="display: none;"></asp:TextBox>
        <asp:TextBox ID="txtMessage" runat="server" Style="display: none;"></asp:TextBox>
        <asp:TextBox ID="txtTotaltsbEstimateMoney" runat="server" Style="display: none;"></asp:TextBox>



        <!--表格標題-->
        <div style="display: block; line-height: 40px; text-align: center;">
            <asp:Label ID="lbltitle" runat="server"></asp:Label>
        </div>

        <div style="float: left; width: 800px;">
        </div>
        <div class="checkbox" style="float: right;">
            <label class="k-checkbox-label c-pointer">
                <asp:CheckBox ID="chkPayOther" CssClass="Input Input_checkbox" runat="server" Enabled="false" Text="匯款至他人帳戶" AutoPostBack="True" OnCheckedChanged="chkPayOther_CheckedChanged" /></label>
        </div>

        <!--隱藏欄位-->
        <input type="hidden" id="hdfMenuID" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True"
            PageSize="20" Width="100%" OnPageIndexChanging="GridView1_PageIndexChanging">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><input type="checkbox" id="Copy-to-All" /></HeaderTemplate>
                    <ItemTemplate>
                        <asp:CheckBox ID="chkSelect" runat="server" CssClass="Copy-to-Members" />
                    </ItemTemplate>
                    <ItemStyle HorizontalAlign="center" Width="64px" />
                </asp:TemplateField>

                <asp:TemplateField HeaderText="概算編號">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbEstimateNo" runat="server" Text='<%# Bind("StsbEstimateNo") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="概算日期">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbEstimateDate" runat="server" Text='<%# Eval("StsbEstimateDate", "{0:yyy/MM/dd}") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="概算保證金額">
                    <ItemTemplate>
                        <asp:Label ID="lblSBtsbEstimateMoney" runat="server" Text='<%#  string.Format("{0:#,0}", Eval("SBtsbEstimateMoney")) %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="保證金轉付">
                    <ItemTemplate>
                        <asp:Label ID="lblSbalance" CssClass="Ttsb" runat="server" Text='<%# string.Format("{0:#,0}", Eval("Sbalance")) %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="付訖金額">
                    <ItemTemplate>
                        <asp:TextBox ID="txtPayofftsbEstimateMoney" runat="server" autocomplete="off" onkeyup="CheckSubmited()">0</asp:TextBox>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="申請編號">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbApplyNoEst" runat="server" Text='<%# Bind("StsbApplyNoEst") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="申請次數">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbApplySeqEst" runat="server" Text='<%# Bind("StsbApplySeqEst") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="決標編號">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbDecideNoEst" runat="server" Text='<%# Bind("StsbDecideNoEst") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="決標次數">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbDecideSeqEst" runat="server" Text='<%# Bind("StsbDecideSeqEst") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField Visible="False">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbYear" runat="server" Text='<%# Bind("StsbYear") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField Visible="False">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbApplyNo" runat="server" Text='<%# Bind("StsbApplyNo") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField Visible="False">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbDecideNo" runat="server" Text='<%# Bind("StsbDecideNo") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField Visible="False">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbApplySeq" runat="server" Text='<%# Bind("StsbApplySeq") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField Visible="False">
                    <ItemTemplate>
                        <asp:Label ID="lblStsbDecideSeq" runat="server" Text='<%# Bind("StsbDecideSeq") %>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
            <AlternatingRowStyle BackColor="#FAFAFA" />
        </asp:GridView>
        <asp:Panel ID="divPagination" runat="server"></asp:Panel>

        <div style="float: left; width: 1000px; height: 50px; clear: both; text-align: center;">
            <fieldset>
                <div style="float: right; width: 300px; text-align: right;">
                    <asp:Button ID="btnReturnSelectData" CssClass="k-button" runat="server" OnClick="btnReturnSelectData_Click" Text="確定" />
                </div>
            </fieldset>
        </div>

    </form>
</asp:Content>
