<%@ Control Language="C#" Inherits="RENLAVIK.Web.Controls.WebControlBase" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%-- A user control on WebControlBase: Title and Width can be set by name; the permissions it is
     given (ReadOnly/ContentEditable, Required, Visibled) become its attributes. --%>
<script runat="server">
    public string Title { get; set; }
    public int Width { get; set; }
    public override IList<string> IndexPropertyList { get { return new[] { "Title", "Width" }; } }
</script>
<div class="box" id="<%= ClientID %>" style="width:<%= Width %>px" contenteditable="<%= Attributes["ContentEditable"] %>" data-required="<%= Attributes["Required"] %>" data-visibled="<%= Attributes["Visibled"] %>" data-init="<%= IsInit %>"><%= Title %></div>
