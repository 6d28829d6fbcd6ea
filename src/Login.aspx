<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Sign in</title>
</head>
<body>
    <form id="LoginForm" runat="server">
        <asp:Login ID="Login" runat="server" />
    </form>
</body>
</html>
