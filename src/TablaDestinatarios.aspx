<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TablaDestinatarios.aspx.cs" Inherits="BeldeVel.TablaDestinatarios" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Destinatarios</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Destinatarios</h1>
        <asp:GridView ID="GridView1" runat="server">
            <Columns>
                <asp:HyperLinkField Text="Editar" DataNavigateUrlFields="ID_Destinatario" DataNavigateUrlFormatString="Destinatarios.aspx?id={0}" />
                <asp:HyperLinkField Text="Borrar" DataNavigateUrlFields="ID_Destinatario" DataNavigateUrlFormatString="BorrarDestinatarios.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="Button1" runat="server" Text="Nuevo destinatario" OnClick="Button_Click1" /></p>
    </form>
</body>
</html>
