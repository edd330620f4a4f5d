<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HelloAjaxNetAngular1.aspx.cs" Inherits="WebApplication1.NewFolder2.HelloAjaxNetAngular1" %>
<!DOCTYPE html>
<html>
<head><title>HelloAjaxNetAngular1</title></head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" />
    </form>
</body>
</html>
