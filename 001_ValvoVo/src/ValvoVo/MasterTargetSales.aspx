<%@ Page Language="C#" MasterPageFile="SiteMaster1.Master" Inherits="ValvoVo.MasterTargetSales" Title="ValvoVo - Target Sales" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Target Sales</h2>
    <asp:Label ID="lblStore" runat="server" Text="Store" />
    <asp:DropDownList ID="DDStore" runat="server" AutoPostBack="true" OnSelectedIndexChanged="getThisTerms" />
    <asp:Label ID="Label1" runat="server" Text="Term" />
    <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:ImageButton ID="btnEdit" runat="server" AlternateText="Edit" OnClick="Edit_TargetSales" />
    <asp:ImageButton ID="btnUpdate" runat="server" AlternateText="Update" Visible="false" OnClick="Update_TargetSales" />
    <asp:ImageButton ID="btnCancel" runat="server" AlternateText="Cancel" Visible="false" OnClick="Cancel_TargetSales" />
    <asp:GridView ID="gvTargetSales" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowDataBound="gvts_OnRowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Year">
                <ItemTemplate><asp:Label ID="lblgvYear" runat="server" Text='<%# Eval("tYear") %>' /></ItemTemplate>
                <FooterTemplate>Total</FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Month">
                <ItemTemplate><asp:Label ID="lblgvMonth" runat="server" Text='<%# Eval("tMonth") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Target Sales">
                <ItemTemplate><asp:TextBox ID="txtgvTarSales" runat="server" ReadOnly="true" CssClass="text-right" Text='<%# Eval("TargetSales") %>' /></ItemTemplate>
                <FooterTemplate><asp:Label ID="lblTotalTSales" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Target Rent">
                <ItemTemplate><%# Eval("TargetRent") %></ItemTemplate>
                <FooterTemplate><asp:Label ID="lblTotalTRent" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
