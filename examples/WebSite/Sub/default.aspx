<%@ Page Language="C#" %>
<%@ Import Namespace="RENLAVIK.Web.Common" %>
<%-- A page of the sub-application: reached only signed in (through SSO from the main application). --%>
<!DOCTYPE html>
<html>
<head>
    <title>RENLAVIK example: sub-application</title>
</head>
<body>
    <% var account = SessionHelp.CurrentAccount; %>
    <p id="user"><%= User.Identity.Name %>: <%= account == null ? "" : account.UserName %></p>
    <a href="sso/logout.aspx">log out</a>
</body>
</html>
