<%@ Page Language="C#" Inherits="RENLAVIK.Web.Common.ThemePage" %>
<%-- The login page (the SSO handlers send users here): FormLogin on a themed page. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RENLAVIK example: login</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="banner"><span class="logo"></span>RENLAVIK example</div>
        <rl:FormLogin ID="Login" runat="server" />
    </form>
</body>
</html>
