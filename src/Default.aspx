<%@ Page Language="C#" AutoEventWireup="true" Inherits="Calsarex.Redis.Demo._Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Redis</title>
</head>
<body>
    <form id="form1" runat="server">
        <a href="Views/Buckets.aspx">Buckets</a>
    </form>
</body>
</html>
