<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Destinatarios.aspx.cs" Inherits="BeldeVel.Destinatarios" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Destinatario</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Destinatario</h1>
        <p>Número: <asp:TextBox ID="TextBox1" runat="server" /></p>
        <p>Nombre: <asp:TextBox ID="TextBox2" runat="server" /></p>
        <div id="mensajer" runat="server" style="display:none"></div>
        <p>
            <asp:Button ID="Button1" runat="server" Text="Guardar" OnClick="Button_Click1" />
            <asp:Button ID="Button2" runat="server" Text="Cancelar" OnClick="Button_Click2" />
        </p>
    </form>
</body>
</html>
