<%@ Page Language="C#" Inherits="RENLAVIK.Web.Common.ThemePage" %>
<%-- Script and style references. ThemePage adds ScriptRegister, the easyui language script and
     ThemeRegistr to the head; this page adds JEasyUiScriptRef, JQueryUiResourceRef and another
     ScriptRegister, two of each: every reference is written once. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RENLAVIK example: scripts</title>
    <rl:JEasyUiScriptRef runat="server" />
    <rl:JQueryUiResourceRef runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <rl:ScriptRegister runat="server" />
        <rl:JEasyUiScriptRef runat="server" />
        <rl:JQueryUiResourceRef runat="server" />
    </form>
</body>
</html>
