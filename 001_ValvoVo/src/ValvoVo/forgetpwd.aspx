<%@ Page Language="C#" Inherits="ValvoVo.UI.forgetpwd" %>
<!DOCTYPE html>
<html>
<head><title>ValvoVo - Forgot password</title></head>
<body>
    <form id="Form1" runat="server">
        <h1>Forgot password</h1>
        <p><label for="username">E-mail address</label> <input type="text" id="username" runat="server" /></p>
        <p><asp:Button ID="btnLogin" runat="server" Text="Send reset link" OnClick="btnLogin_Click" /></p>
        <p><a href="loginpage.aspx">Log in</a></p>
    </form>
</body>
</html>
