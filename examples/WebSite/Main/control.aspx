<%@ Page Language="C#" Inherits="RENLAVIK.Web.Common.ThemePage" %>
<%@ Register TagPrefix="ex" TagName="Box" Src="~/Box.ascx" %>
<%@ Import Namespace="RENLAVIK.Web.Controls" %>
<%-- Sets the user control's properties by name and gives it the permissions named in the query
     string (e.g. ?ReadOnly=true&Required=true); ?Action=design shows it in design mode. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        IWebControl box = Box;
        box["Title"] = "W11 box";
        box["Width"] = 120;
        box["Note"] = "not listed";
        foreach (string key in Request.QueryString)
            ((IWebControlPermissions)Box).SetPermission(key, Request.QueryString[key]);
        Values.Text = string.Format("Title={0}; Width={1}; Note={2}; DesignMode={3}", box["Title"], box["Width"], box["Note"], box.IsDesignMode);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RENLAVIK example: user control</title>
</head>
<body>
    <form id="form1" runat="server">
        <ex:Box ID="Box" runat="server" />
        <p id="values"><asp:Literal ID="Values" runat="server" /></p>
    </form>
</body>
</html>
