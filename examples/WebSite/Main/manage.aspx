<%@ Page Language="C#" Inherits="RENLAVIK.Web.Common.ThemePage" %>
<%@ Import Namespace="RENLAVIK.Web.Common" %>
<%-- Where FormLogin sends managers (appSetting ManagerRedirectUrl). --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RENLAVIK example: management</title>
</head>
<body>
    <form id="form1" runat="server">
        <p id="user">management: <%= SessionHelp.CurrentAccount == null ? "" : SessionHelp.CurrentAccount.UserName %></p>
        <a href="sso/logout.aspx">log out</a>
    </form>
</body>
</html>
