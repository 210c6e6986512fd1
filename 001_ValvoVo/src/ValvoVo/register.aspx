<%@ Page Language="C#" Inherits="ValvoVo.UI.register" %>
<!DOCTYPE html>
<html>
<head><title>ValvoVo - Register</title></head>
<body>
    <form id="Form1" runat="server">
        <h1>Register</h1>
        <p><label for="usernamesignup">User name</label> <input type="text" id="usernamesignup" runat="server" /></p>
        <p><label for="firstName">First name</label> <input type="text" id="firstName" runat="server" /></p>
        <p><label for="lastName">Last name</label> <input type="text" id="lastName" runat="server" /></p>
        <p><label for="emailsignup">E-mail</label> <input type="text" id="emailsignup" runat="server" /></p>
        <p><label for="passwordsignup">Password</label> <input type="password" id="passwordsignup" runat="server" /></p>
        <p><label for="passwordsignup_confirm">Confirm password</label> <input type="password" id="passwordsignup_confirm" runat="server" /></p>
        <p><asp:Button ID="btnRegister" runat="server" Text="Register" OnClick="btnRegister_Click" /></p>
        <p><a href="loginpage.aspx">Log in</a></p>
    </form>
</body>
</html>
