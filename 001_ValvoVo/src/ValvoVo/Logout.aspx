<%@ Page Language="C#" Inherits="Logistics.logout" %>
<!DOCTYPE html>
<html>
<head><title>ValvoVo - Log out</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
