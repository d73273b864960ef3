<%@ Page Language="C#" Inherits="RENLAVIK.Web.Common.ThemePage" %>
<%@ Import Namespace="RENLAVIK.Web.Common" %>
<%-- Where FormLogin sends a user (appSetting PortalPage): the account and its menus. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RENLAVIK example: portal</title>
</head>
<body>
    <form id="form1" runat="server">
        <% var account = SessionHelp.CurrentAccount; %>
        <p id="user"><%= account == null ? "" : account.UserName + " (" + account.DeptName + ")" %></p>
        <ul id="menus">
        <% foreach (var menu in SessionHelp.GetCurrentAccountMenus()) { %>
            <li><a href="<%= menu.MenuHref %>"><%= menu.MenuName %></a></li>
        <% } %>
        </ul>
        <a href="sso/logout.aspx">log out</a>
    </form>
</body>
</html>
