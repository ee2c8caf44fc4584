<%@ Application Inherits="torneTo.Global" Language="C#" %>
