<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.Controls.ComponentRepository" %>
<!DOCTYPE html>
<html>
<head><title>Repository</title></head>
<body>
<form id="Form1" runat="server">
	<asp:TreeView ID="tvAssemblies" runat="server" />
</form>
</body>
</html>
