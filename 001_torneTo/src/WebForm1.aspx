<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.WebForm1" %>
<!DOCTYPE html>
<html>
<head><title>torneTo</title></head>
<body>
<form id="Form1" runat="server">
<input type="hidden" id="UserAuthenticated" runat="server" />
<table id="tblLoginPanel" runat="server">
	<tr><td>Name</td><td><asp:TextBox ID="tbUsername" runat="server" /></td></tr>
	<tr><td>Password</td><td><asp:TextBox ID="tbPassword" runat="server" TextMode="Password" /></td></tr>
	<tr>
		<td><asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="icons/login.gif" AlternateText="Sign in" OnClick="ImageButton1_Click" /></td>
		<td><asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">Sign in</asp:LinkButton></td>
	</tr>
	<tr><td colspan="2">
		<asp:Label ID="lblError" runat="server" Visible="false">Wrong name or password.</asp:Label>
		<asp:Label ID="Label3" runat="server" Visible="false" />
	</td></tr>
</table>
<table id="tblMainContent" runat="server" width="100%">
	<tr><td colspan="2">
		<asp:LinkButton ID="lbStopAll" runat="server" OnClick="lbStopAll_Click">Stop all services</asp:LinkButton> |
		<asp:LinkButton ID="lbExit" runat="server" OnClick="lbExit_Click">Sign out</asp:LinkButton>
	</td></tr>
	<tr>
		<td valign="top" width="40%">
			<iframe src="Controls/Information.aspx" width="100%" height="140"></iframe>
			<iframe src="Controls/ComponentRepository.aspx" width="100%" height="400"></iframe>
		</td>
		<td valign="top">
			<iframe name="iframeDetails" src="Controls/Empty.aspx" width="100%" height="300"></iframe>
			<iframe src="Controls/RunningComponents.aspx" width="100%" height="300"></iframe>
			<iframe src="monitoring/CPU.aspx" width="100%" height="240"></iframe>
		</td>
	</tr>
</table>
</form>
</body>
</html>
