<%@ Page Language="C#" MasterPageFile="SiteMaster1.Master" Inherits="ValvoVo.FicsalReport" Title="ValvoVo - Fiscal Calendar" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
    <h2>Fiscal Calendar</h2>
    <table id="formtable" runat="server">
        <tr>
            <td><asp:Label ID="lblYear" runat="server" Text="Year" /></td>
            <td><asp:TextBox ID="txtyear" runat="server" /></td>
            <td><asp:Label ID="Label1" runat="server" Text="Fiscal number" /></td>
            <td><asp:TextBox ID="txtfascalnum" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label3" runat="server" Text="Start date" /></td>
            <td>
                <asp:TextBox ID="txtFISCALSTARTDATE" runat="server" />
                <asp:ImageButton ID="imgPopup1" runat="server" AlternateText="Pick" />
                <ajaxToolkit:CalendarExtender ID="Calendar1" runat="server" TargetControlID="txtFISCALSTARTDATE" PopupButtonID="imgPopup1" Format="MM/dd/yyyy" />
            </td>
            <td><asp:Label ID="Label2" runat="server" Text="End date" /></td>
            <td>
                <asp:TextBox ID="txtFISCALENDDATE" runat="server" />
                <asp:ImageButton ID="ImageButton1" runat="server" AlternateText="Pick" />
                <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtFISCALENDDATE" PopupButtonID="ImageButton1" Format="MM/dd/yyyy" />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="Label4" runat="server" Text="Fiscal period" /></td>
            <td><asp:TextBox ID="txtFISCALPERIOD" runat="server" /></td>
            <td colspan="2">
                <asp:ImageButton ID="Save" runat="server" AlternateText="Save" OnClick="Save_Click" />
                <asp:ImageButton ID="Cancel" runat="server" AlternateText="Cancel" OnClick="Cancel_Click" />
            </td>
        </tr>
    </table>
    <asp:GridView ID="grdList" runat="server" AutoGenerateColumns="false" DataKeyNames="ID"
        OnRowEditing="grdList_RowEditing" OnRowCancelingEdit="grdList_RowCancelingEdit" OnRowUpdating="grdList_RowUpdating"
        OnRowUpdated="grdList_RowUpdated" OnRowDeleting="grdList_RowDeleting" OnRowCommand="grdList_RowCommand"
        OnPageIndexChanging="grdList_PageIndexChanging">
        <Columns>
            <asp:BoundField DataField="FiscalYear" HeaderText="Year" />
            <asp:BoundField DataField="FiscalNumber" HeaderText="Fiscal number" />
            <asp:BoundField DataField="FiscalPeriod" HeaderText="Fiscal period" />
            <asp:TemplateField HeaderText="Start date">
                <ItemTemplate><%# Eval("StartDate") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="gdFiscalStart" runat="server" Text='<%# Eval("StartDate") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="End date">
                <ItemTemplate><%# Eval("EndDate") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="gdFiscalEnd" runat="server" Text='<%# Eval("EndDate") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" />
            <asp:TemplateField>
                <ItemTemplate><asp:LinkButton ID="lnkDelete" runat="server" CommandName="Delete" CommandArgument='<%# Container.DisplayIndex %>' Text="Delete" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
