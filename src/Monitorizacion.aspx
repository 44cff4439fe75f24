<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Monitorizacion.aspx.cs" Inherits="BeldeVel.monitorizacion" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Monitorización</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Monitorización</h1>
        <p>URL Web: <asp:TextBox ID="TextBox1" runat="server" /></p>
        <p>Destinatario: <asp:DropDownList ID="DropDownList1" runat="server" /></p>
        <p><asp:CheckBox ID="defaultCheck1" runat="server" Text="Conexión segura (https)" /></p>
        <p><asp:CheckBox ID="defaultCheck2" runat="server" Text="Activo" /></p>
        <div id="mensajer" runat="server" style="display:none"></div>
        <p>
            <asp:Button ID="Button1" runat="server" Text="Guardar" OnClick="Button_Click1" />
            <asp:Button ID="Button2" runat="server" Text="Cancelar" OnClick="Button_Click2" />
        </p>
    </form>
</body>
</html>
