<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BorrarMonitorizacion.aspx.cs" Inherits="BeldeVel.BorrarMonitorizacion" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Borrar monitorización</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Borrar monitorización</h1>
        <asp:GridView ID="GridView1" runat="server" />
        <div id="mensajer" runat="server" style="display:none"></div>
        <p>
            <asp:Button ID="Button1" runat="server" Text="Borrar" OnClick="Button1_Click" />
            <asp:Button ID="Button2" runat="server" Text="Volver" OnClick="Button2_Click" />
        </p>
    </form>
</body>
</html>
