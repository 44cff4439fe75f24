<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BorrarDestinatarios.aspx.cs" Inherits="BeldeVel.BorrarDestinatarios" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Borrar destinatario</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Borrar destinatario</h1>
        <asp:GridView ID="GridView1" runat="server" />
        <div id="mensajer" runat="server" style="display:none"></div>
        <p>
            <asp:Button ID="Button1" runat="server" Text="Borrar" OnClick="Button1_Click" />
            <asp:Button ID="Button2" runat="server" Text="Volver" OnClick="Button2_Click" />
        </p>
    </form>
</body>
</html>
