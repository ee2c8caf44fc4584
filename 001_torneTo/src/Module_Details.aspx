<%@ Page Language="C#" AutoEventWireup="true" Inherits="controls_ModuleDetails" %>
<!DOCTYPE html>
<html>
<head><title>Module details</title></head>
<body>
<form id="Form1" runat="server">
</form>
</body>
</html>
