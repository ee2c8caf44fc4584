<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.Controls.ComponentDetails" %>
<!DOCTYPE html>
<html>
<head><title>Template usage</title></head>
<body>
<form id="Form1" runat="server">
	<asp:TreeView ID="tvAssemblies" runat="server" />
</form>
</body>
</html>
