<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TablaRegistro.aspx.cs" Inherits="BeldeVel.TablaRegistro" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Avisos</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Avisos</h1>
        <p>
            Fecha: <asp:TextBox ID="TextBoxStartDate" runat="server" />
            Hora: <asp:TextBox ID="TextBoxStartHour" runat="server" />
            <asp:Button ID="Button2" runat="server" Text="Filtrar" OnClick="Button2_Click" />
            <asp:Button ID="Button3" runat="server" Text="Todos" OnClick="Button_Click2" />
        </p>
        <div id="mensajer" runat="server" style="display:none"></div>
        <asp:GridView ID="GridView1" runat="server">
            <Columns>
                <asp:HyperLinkField Text="Editar" DataNavigateUrlFields="ID_Aviso" DataNavigateUrlFormatString="Registro.aspx?id={0}" />
                <asp:HyperLinkField Text="Borrar" DataNavigateUrlFields="ID_Aviso" DataNavigateUrlFormatString="BorrarRegistro.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="Button1" runat="server" Text="Nuevo aviso" OnClick="Button_Click1" /></p>
    </form>
</body>
</html>
