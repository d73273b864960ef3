<%@ Page Language="C#" %>
<%@ Import Namespace="RENLAVIK.Web.Common" %>
<%-- A page of the sub-application: reached only signed in (through SSO from the main application).
     ?config=KEY shows the main application's appSetting KEY (ConfigHelp.GetAppWebConfigValue). --%>
<!DOCTYPE html>
<html>
<head>
    <title>RENLAVIK example: sub-application</title>
</head>
<body>
    <% var account = SessionHelp.CurrentAccount; %>
    <p id="user"><%= User.Identity.Name %>: <%= account == null ? "" : account.UserName %></p>
    <p id="config"><%= Request.QueryString["config"] == null ? "" : ConfigHelp.GetAppWebConfigValue("Main", Request.QueryString["config"]) %></p>
    <a href="sso/logout.aspx">log out</a>
</body>
</html>
