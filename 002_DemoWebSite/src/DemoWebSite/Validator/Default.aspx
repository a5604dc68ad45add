<%@ Page Language="C#" Inherits="DemoWebSite.Validator._default" %>
<%@ Register Assembly="AjaxSet" Namespace="AjaxSet" TagPrefix="ajaxset" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ValidatorExtender</title>
    <style type="text/css">
        .error { background-color: #fcc; }
        .updating { background-color: #ffc; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>
            <asp:TextBox ID="TestField" runat="server" />
            <asp:RequiredFieldValidator ID="TestValidator" runat="server" ControlToValidate="TestField"
                ErrorMessage="Required" />
        </p>
        <p>
            <asp:TextBox ID="TestField2" runat="server" />
            <asp:RegularExpressionValidator ID="TestValidator2" runat="server" ControlToValidate="TestField2"
                ValidationExpression="\d+" ErrorMessage="A whole number" />
        </p>
        <ajaxset:ValidatorExtender ID="ValidatorExtender1" runat="server" TargetControlID="TestValidator"
            ServiceMethod="ServerValidate_1" ErrorCssClass="error" UpdatingCssClass="updating" />
        <ajaxset:ValidatorExtender ID="ValidatorExtender2" runat="server" TargetControlID="TestValidator2"
            ServiceMethod="ServerValidate_2" ErrorCssClass="error" UpdatingCssClass="updating" />
        <p>
            <asp:Button ID="TestButton" runat="server" Text="Submit" />
            <asp:Button ID="Button1" runat="server" Text="Submit without validation" CausesValidation="false" />
        </p>
        <p><asp:Label ID="messageLabel" runat="server" /></p>
    </form>
</body>
</html>
