<%@ Page Language="C#" AutoEventWireup="false" Inherits="torneTo.CPUImage" %>
