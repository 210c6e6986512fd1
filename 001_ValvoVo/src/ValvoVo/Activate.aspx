<%@ Page Language="C#" Inherits="ValvoVo.Activate" %>
<!DOCTYPE html>
<html>
<head><title>ValvoVo - Reset password</title></head>
<body>
    <form id="Form1" runat="server">
        <asp:ImageButton ID="ImageButton1" runat="server" AlternateText="ValvoVo" />
        <asp:Label ID="lblGALDALORFinance" runat="server" Text="ValvoVo" />
        <p><asp:Label ID="lblMessage" runat="server" ForeColor="Red" /></p>
        <div id="login" runat="server">
            <p><a href="forgetpwd.aspx">Ask for a new link</a> or <a href="loginpage.aspx">log in</a>.</p>
            <asp:TextBox ID="txtUserName" runat="server" />
            <asp:RequiredFieldValidator ID="rvUserValidator" runat="server" ControlToValidate="txtUserName" ErrorMessage="Enter your user name." EnableClientScript="false" />
            <asp:Button ID="cmdSubmit" runat="server" Text="Log in" PostBackUrl="loginpage.aspx" />
        </div>
    </form>
</body>
</html>
