<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.monitoring.CPU" %>
<!DOCTYPE html>
<html>
<head><title>Monitor</title></head>
<body>
<form id="Form1" runat="server">
	<asp:DropDownList ID="ddSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddSelect_SelectedIndexChanged">
		<asp:ListItem Value="0">CPU</asp:ListItem>
		<asp:ListItem Value="1">Memory</asp:ListItem>
	</asp:DropDownList><br />
	<img id="realpicture" runat="server" alt="chart" />
</form>
<script type="text/javascript">
	// Every few seconds the chart is loaded again, and each request adds a sample to its history;
	// the shown image is swapped once the new one has arrived.
	setInterval(function () {
		var t = new Date().getTime(), next = new Image();
		next.onload = function () { document.getElementById('realpicture').src = '<asp:Literal ID="imgsrc2" runat="server" />?t=' + t; };
		next.src = '<asp:Literal ID="imgsrc1" runat="server" />?t=' + t;
	}, 5000);
</script>
</body>
</html>
