<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HelloAjaxNet.aspx.cs" Inherits="WebApplication1.NewFolder2.HelloAjaxNet" %>
<!DOCTYPE html>
<html>
<head><title>HelloAjaxNet</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
    </form>
</body>
</html>
