<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TablaMonitorizacion.aspx.cs" Inherits="BeldeVel.TablaMonitorizacion" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Monitorizaciones</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Monitorizaciones</h1>
        <asp:GridView ID="GridView1" runat="server">
            <Columns>
                <asp:HyperLinkField Text="Editar" DataNavigateUrlFields="ID_Monitorización" DataNavigateUrlFormatString="Monitorizacion.aspx?id={0}" />
                <asp:HyperLinkField Text="Borrar" DataNavigateUrlFields="ID_Monitorización" DataNavigateUrlFormatString="BorrarMonitorizacion.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="Button1" runat="server" Text="Nueva monitorización" OnClick="Button_Click1" /></p>
    </form>
</body>
</html>
