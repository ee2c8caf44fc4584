<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.Controls.InstanceComponentDetails" %>
<!DOCTYPE html>
<html>
<head><title>Component</title></head>
<body>
<form id="Form1" runat="server">
<table>
	<tr><td>Name</td><td><asp:Label ID="lblName" runat="server" /></td></tr>
	<tr><td>Description</td><td><asp:TextBox ID="tbDescription" runat="server" /></td></tr>
	<tr><td>Destination</td><td><asp:Label ID="lblSystem" runat="server" /></td></tr>
	<tr><td>Destinations</td><td><asp:DropDownList ID="ddDestinations" runat="server" /></td></tr>
	<tr><td>Services</td><td><asp:ImageButton ID="ibRunningComponents" runat="server" AlternateText="Start or stop all modules" /></td></tr>
</table>
<asp:LinkButton ID="lbSave" runat="server" OnClick="lbSave_Click">Save</asp:LinkButton> |
<asp:LinkButton ID="lbDelete" runat="server" OnClick="lbDelete_Click">Delete</asp:LinkButton>
</form>
</body>
</html>
