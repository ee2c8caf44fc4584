<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.Controls.InstanceModuleDetails" %>
<!DOCTYPE html>
<html>
<head><title>Module</title></head>
<body>
<form id="Form1" runat="server">
<table>
	<tr><td>Name</td><td><asp:Label ID="lblName" runat="server" /></td></tr>
	<tr><td>Description</td><td><asp:TextBox ID="tbDescription" runat="server" /></td></tr>
	<tr><td>Destination</td><td><asp:Label ID="lblSystem" runat="server" /></td></tr>
	<tr><td>Destinations</td><td><asp:DropDownList ID="ddDestinations" runat="server" /></td></tr>
	<tr><td>Service</td><td><asp:ImageButton ID="ibRunningComponents" runat="server" AlternateText="Start or stop this module" /></td></tr>
</table>
<asp:LinkButton ID="lbSave" runat="server" OnClick="LinkButton1_Click">Save</asp:LinkButton>
</form>
</body>
</html>
