<%@ Page Language="C#" MasterPageFile="SiteMaster1.Master" Inherits="ValvoVo.UI.SalesReport" Title="ValvoVo - Sales Report" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Sales Report</h2>
    <asp:RadioButtonList ID="rdlType" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rdlType_SelectedIndexChanged">
        <asp:ListItem Value="1" Text="General" Selected="True" />
        <asp:ListItem Value="2" Text="Fiscal" />
    </asp:RadioButtonList>
    <asp:Label ID="lblStore" runat="server" Text="Region" /> <asp:DropDownList ID="ddlRegion" runat="server" />
    <asp:Label ID="Label1" runat="server" Text="City" /> <asp:DropDownList ID="ddlCity" runat="server" />
    <div id="divGeneral" runat="server">
        <asp:Label ID="lblYear" runat="server" Text="Year" /> <asp:DropDownList ID="ddlYear" runat="server" />
        <asp:Label ID="lblMonth" runat="server" Text="Month" />
        <asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" />
    </div>
    <div id="divFiscal" runat="server" visible="false">
        <asp:Label ID="Label2" runat="server" Text="Fiscal year" /> <asp:DropDownList ID="ddlFiscalYer" runat="server" />
        <asp:Label ID="Label3" runat="server" Text="Fiscal number" /> <asp:DropDownList ID="ddlFisclNum" runat="server" />
    </div>
    <asp:Button ID="btnSummary" runat="server" Text="Summary" OnClick="btnSummary_Click" />
    <asp:Button ID="btnExport" runat="server" Text="Export to Excel" OnClick="btnExport_Click" />
    <asp:GridView ID="grdList" runat="server" OnRowCommand="grdList_RowCommand" OnRowEditing="grdList_RowEditing"
        OnRowCancelingEdit="grdList_RowCancelingEdit" OnRowUpdating="grdList_RowUpdating" OnRowUpdated="grdList_RowUpdated"
        OnRowDeleting="grdList_RowDeleting" OnPageIndexChanging="grdList_PageIndexChanging">
        <Columns>
            <asp:TemplateField HeaderText="Open">
                <ItemTemplate><asp:LinkButton ID="lnkStore" runat="server" CommandName="Store_Code" CommandArgument='<%# Eval("Store_Code") %>' Text='<%# Eval("Store") %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
