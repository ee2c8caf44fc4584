<%@ Page Language="C#" AutoEventWireup="true" Inherits="torneTo.MemoryImage" %>
