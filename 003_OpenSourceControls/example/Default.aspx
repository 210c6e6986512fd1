<%@ Page Language="C#" %>
<script runat="server">
    // The host's part: bind the form on the first request and show the events it raises.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Form1.DataSource = new[] { "first item" };
            Form1.DataBind();
        }
    }

    protected void Form1_CellCommand(object sender, OpenSource.Controls.InputFormCellCommandEventArgs e)
    {
        lblEvents.Text += "CellCommand raised on row " + e.NewSelectedRowIndex + ", cell " + e.NewSelectedCellIndex + ". ";
    }

    protected void Form1_RowChanged(object sender, OpenSource.Controls.InputFormRowChangedEventArgs e)
    {
        lblEvents.Text += "RowChanged raised to row " + e.NewSelectedIndex + ".";
    }
</script>
<!DOCTYPE html>
<html>
<head><title>OpenSource.Controls example</title></head>
<body>
    <form id="PageForm" runat="server">
        <h1>InputForm</h1>
        <os:InputForm ID="Form1" runat="server" AutoGenerateRows="false" OnCellCommand="Form1_CellCommand" OnRowChanged="Form1_RowChanged">
            <Rows>
                <os:InformationRow>
                    <Cells>
                        <os:InformationCell InformationType="Input" Text="Type here" />
                        <os:InformationCell InformationType="OutPut" Text="A label" />
                        <os:InformationCell InformationType="Link" Text="A link" />
                    </Cells>
                </os:InformationRow>
                <os:TemplateRow>
                    <Cells>
                        <os:TemplateCell>
                            <ItemTemplate>
                                <os:InputFormDropDown ID="ddlPick" runat="server" AutoPostBack="true">
                                    <asp:ListItem>Apples</asp:ListItem>
                                    <asp:ListItem>Pears</asp:ListItem>
                                </os:InputFormDropDown>
                            </ItemTemplate>
                        </os:TemplateCell>
                    </Cells>
                </os:TemplateRow>
            </Rows>
        </os:InputForm>
        <p><asp:Label ID="lblEvents" runat="server" /></p>
    </form>
</body>
</html>
