<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.controls.Information" %>
<!DOCTYPE html>
<html>
<head><title>Information</title></head>
<body>
<form id="Form1" runat="server">
<table>
	<tr><td>Application servers</td><td><asp:Label ID="lblAppServer" runat="server" /></td></tr>
	<tr><td>Application instances</td><td><asp:Label ID="lblAppInstances" runat="server" /></td></tr>
	<tr><td>Enabled services</td><td><asp:Label ID="lblModules" runat="server" /></td></tr>
	<tr><td>Destinations</td><td><asp:Label ID="lblBackend" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
