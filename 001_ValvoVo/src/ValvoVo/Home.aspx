<%@ Page Language="C#" MasterPageFile="SiteMaster1.Master" Inherits="Logistics.WebForm3" Title="ValvoVo - Sales Summary" %>
<asp:Content ContentPlaceHolderID="HeadContent" runat="server">
    <script type="text/javascript">
        // Opens DatePicker.aspx for the text box just before the clicked link.
        function pickDate(link) {
            window.open('DatePicker.aspx?field=' + link.previousElementSibling.id, 'DatePicker', 'width=300,height=260');
            return false;
        }
    </script>
</asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
    <h2>Sales Summary</h2>
    <asp:Label ID="lblStore" runat="server" Text="Store" /> <asp:DropDownList ID="ddl1" runat="server" />
    <asp:Label ID="Label1" runat="server" Text="View" />
    <asp:DropDownList ID="ddl2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl2_SelectedIndexChanged" />
    <asp:Label ID="lblYear" runat="server" Text="Year" /> <asp:DropDownList ID="ddlYear" runat="server" />
    <asp:Label ID="lblMonth" runat="server" Text="Month" />
    <asp:DropDownList ID="ddlMonth" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" />
    <asp:Button ID="btnSummary" runat="server" Text="Get Summary" OnClick="GetSummary" />
    <h3>Summary</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField DataField="Retail_Cat1" HeaderText="Category" />
            <asp:BoundField DataField="Total" HeaderText="Total" DataFormatString="{0:N}" />
            <asp:BoundField DataField="Rent" HeaderText="Rent" />
        </Columns>
    </asp:GridView>
    <h3>Rates this month</h3>
    <asp:GridView ID="GridView2" runat="server" />
    <h3>Daily sales</h3>
    <asp:Calendar ID="OutlookCalendar" runat="server" OnDayRender="OutlookCalendar_DayRender" />
    <h3>Rent rates</h3>
    <asp:GridView ID="gridUserPercents" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowFooter="true"
        AllowPaging="true" PageSize="5" OnRowCommand="gv_RowCommand" OnRowEditing="gv_RowEditing"
        OnRowCancelingEdit="gv_RowCancelingEdit" OnRowUpdating="gv_RowUpdating" OnRowDeleting="gv_RowDeleting"
        OnPageIndexChanging="gv_PageIndexChanging">
        <Columns>
            <asp:TemplateField HeaderText="From">
                <ItemTemplate><%# Eval("FromDate") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="gvtxtFromDate" runat="server" Text='<%# Eval("FromDate") %>' /><a href="#" onclick="return pickDate(this)">...</a></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtFromDate" runat="server" /><a href="#" onclick="return pickDate(this)">...</a></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="To">
                <ItemTemplate><%# Eval("ToDate") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="gvtxtEndDate" runat="server" Text='<%# Eval("ToDate") %>' /><a href="#" onclick="return pickDate(this)">...</a></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtEndDate" runat="server" /><a href="#" onclick="return pickDate(this)">...</a></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Category">
                <ItemTemplate><%# Eval("Category") %></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="gvddlCategory" runat="server" /></EditItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlCategory" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Rate">
                <ItemTemplate><%# Eval("BPPercent") %></ItemTemplate>
                <EditItemTemplate>0.<asp:TextBox ID="gvtxtUPercent" runat="server" Text='<%# Eval("UPercent") %>' /></EditItemTemplate>
                <FooterTemplate>0.<asp:TextBox ID="txtUPercent" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Comments">
                <ItemTemplate><%# Eval("Comments") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="gvtxtComments" runat="server" Text='<%# Eval("Comments") %>' /></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtComments" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkEdit" runat="server" CommandName="Edit" Text="Edit" />
                    <asp:LinkButton ID="lnkDelete" runat="server" CommandName="Delete" Text="Delete" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:LinkButton ID="lnkUpdate" runat="server" CommandName="Update" Text="Update" />
                    <asp:LinkButton ID="lnkCancel" runat="server" CommandName="Cancel" Text="Cancel" />
                </EditItemTemplate>
                <FooterTemplate><asp:LinkButton ID="lnkAdd" runat="server" CommandName="AddNew" Text="Add" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
