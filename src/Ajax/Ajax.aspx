<%@ Page Language="C#" AutoEventWireup="true" Inherits="Calsarex.Redis.Demo.Ajax.Ajax" %>
