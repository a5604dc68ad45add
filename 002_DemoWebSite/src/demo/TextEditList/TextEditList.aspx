<%@ Page Language="C#" Inherits="demo.TextEditList._default" %>
<%@ Register Assembly="AjaxSet" Namespace="AjaxSet" TagPrefix="ajaxset" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>TextEditList</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ajaxset:TextEditList ID="TextEditList1" runat="server">
            <asp:ListItem Text="Red" Value="1" />
            <asp:ListItem Text="Green" Value="2" />
            <asp:ListItem Text="Blue" Value="3" />
        </ajaxset:TextEditList>
        <asp:Button ID="Button1" runat="server" Text="List items" OnClick="Button1_Click" />
        <br />
        <asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" Rows="6" Columns="30" />
    </form>
</body>
</html>
