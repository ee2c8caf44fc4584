<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.controls.Empty" %>
<!DOCTYPE html>
<html>
<head><title>Details</title></head>
<body>
<form id="Form1" runat="server">
</form>
</body>
</html>
