<%@ Page Language="C#" Inherits="ValvoVo.UpdatePassword" %>
<!DOCTYPE html>
<html>
<head><title>ValvoVo - New password</title></head>
<body>
    <form id="Form1" runat="server">
        <h1>New password</h1>
        <p><label for="passwordsignup">New password</label> <input type="password" id="passwordsignup" runat="server" /></p>
        <p><label for="passwordsignup_confirm">Confirm password</label> <input type="password" id="passwordsignup_confirm" runat="server" /></p>
        <p><asp:Button ID="btnRegister" runat="server" Text="Save password" OnClick="btnRegister_Click" /></p>
    </form>
</body>
</html>
