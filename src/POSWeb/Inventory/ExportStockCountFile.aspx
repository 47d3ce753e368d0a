<%@ Page Language="C#" Inherits="Inventory_ExportStockCountFile" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager runat="server" />
    </form>
</body>
</html>
