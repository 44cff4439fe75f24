<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Registro.aspx.cs" Inherits="BeldeVel.WebForm1" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BeldeVel - Aviso</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Aviso</h1>
        <p>Fecha: <asp:TextBox ID="TextBoxStartDate" runat="server" /> Hora: <asp:TextBox ID="TextBoxStartHour" runat="server" /></p>
        <p>Mensaje: <asp:TextBox ID="TextBox4" runat="server" /></p>
        <p>Destinatario: <asp:DropDownList ID="DropDownList1" runat="server" /></p>
        <p><asp:CheckBox ID="defaultCheck1" runat="server" Text="Avisado" /></p>
        <p><asp:CheckBox ID="defaultCheck2" runat="server" Text="Repetir mensaje" /></p>
        <p>Día de repetición:
            <asp:DropDownList ID="DropDownList2" runat="server">
                <asp:ListItem Value="0" Text="Lunes" />
                <asp:ListItem Value="1" Text="Martes" />
                <asp:ListItem Value="2" Text="Miércoles" />
                <asp:ListItem Value="3" Text="Jueves" />
                <asp:ListItem Value="4" Text="Viernes" />
                <asp:ListItem Value="5" Text="Sábado" />
                <asp:ListItem Value="6" Text="Domingo" />
            </asp:DropDownList>
            Hora de repetición: <asp:TextBox ID="TextBox5" runat="server" />
        </p>
        <div id="mensajer" runat="server" style="display:none"></div>
        <p>
            <asp:Button ID="Button1" runat="server" Text="Guardar" OnClick="Button_Click1" />
            <asp:Button ID="Button2" runat="server" Text="Cancelar" OnClick="Button_Click2" />
        </p>
    </form>
</body>
</html>
