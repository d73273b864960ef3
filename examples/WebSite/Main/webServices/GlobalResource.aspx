<%@ Page Language="C#" %>
<%-- What ConfigHelp.GetAppWebConfigValue of another application asks this one for
     (?type=getwebconfig&value=KEY): the value of its appSetting KEY, alone. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write(ConfigurationManager.AppSettings[Request.QueryString["value"]]);
        Response.End();
    }
</script>
