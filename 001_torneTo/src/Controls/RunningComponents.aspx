<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.Controls.RunningComponents" %>
<!DOCTYPE html>
<html>
<head><title>Running components</title></head>
<body>
<form id="Form1" runat="server">
	<div id="sdiv" runat="server"></div>
</form>
</body>
</html>
