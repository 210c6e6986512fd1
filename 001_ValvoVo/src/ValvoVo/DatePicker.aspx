<%@ Page Language="C#" Inherits="ValvoVo.DatePicker" %>
<!DOCTYPE html>
<html>
<head>
    <title>Pick a date</title>
    <script type="text/javascript">
        // Writes the picked date into the opener's field named in the query string, then closes.
        function fnSetDate(date) {
            var field = new URLSearchParams(window.location.search).get('field');
            window.opener.document.getElementById(field).value = date;
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Calendar ID="Calendar1" runat="server" OnDayRender="OnDayRender" />
    </form>
</body>
</html>
