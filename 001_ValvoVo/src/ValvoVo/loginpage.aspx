<%@ Page Language="C#" Inherits="ValvoVo.UI.loginpage" %>
<!DOCTYPE html>
<html>
<head><title>ValvoVo - Log in</title></head>
<body>
    <form id="Form1" runat="server">
        <h1>Log in</h1>
        <asp:Label ID="errorMsg" runat="server" ForeColor="Red" />
        <p><label for="username">User name</label> <input type="text" id="username" runat="server" /></p>
        <p><label for="password">Password</label> <input type="password" id="password" runat="server" /></p>
        <p><asp:Button ID="btnLogin" runat="server" Text="Log in" OnClick="btnLogin_Click" /></p>
        <p><a href="register.aspx">Register</a> | <a href="forgetpwd.aspx">Forgot password?</a></p>
    </form>
</body>
</html>
