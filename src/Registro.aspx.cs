/*
 * Form for scheduling or editing a notice in Aviso. It holds a start date and hour, a message, a
 * recipient from DatosUsuario, a sent flag, a repeat flag with a repeat day from DropDownList2,
 * and a repeat hour. On the first request, Page_Load fills the recipient list and then either
 * prefills default times for a new notice or, given an id in the query string, loads that Aviso
 * row. Button_Click1 passes the id to InsertarDatos, which parses, validates and then inserts or
 * updates; success returns to TablaRegistro.aspx, and failure shows the exception text in
 * mensajer.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace BeldeVel
{
    public partial class WebForm1 : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The recipient list is filled before modificarbd, so the stored datosusuario_id
                // can be selected among existing items.
                CargaDropDownList1();

                String idmodificar = EditarRegistro();
                if (idmodificar == "")
                {
                    // New notices default to five minutes from now for both the start hour and the
                    // repeat hour. The date box takes its value from Now and the hour boxes from
                    // the shifted time, so at 23:58 the boxes show today's date with 00:03.
                    DateTime dentroDeCinco = DateTime.Now.AddMinutes(5);

                    TextBoxStartDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    TextBoxStartHour.Text = dentroDeCinco.ToString("HH:mm");

                    TextBox5.Text = dentroDeCinco.ToString("HH:mm");
                }
                if (idmodificar != "")
                {
                    modificarbd(idmodificar);
                }
            }
        }
        protected void Button_Click1(object sender, EventArgs e)
        {

            try
            {
                // The postback keeps the page URL, so the id that put the form in edit mode is
                // read again here and routes the save to the update.
                String idmodificar = EditarRegistro();

                InsertarDatos(idmodificar);

                Response.Redirect("TablaRegistro.aspx");
            }
            catch (Exception ex)
            {
                mensajer.InnerText = ex.Message;
                mensajer.Attributes.Add("Style", "Display:block");

            }
        }
        protected void Button_Click2(object sender, EventArgs e)
        {
            Response.Redirect("TablaRegistro.aspx");
        }
        private void modificarbd(string idmodificar)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("select * from Aviso where aviso_id = @id", conn);
                cmd.Parameters.AddWithValue("@id", idmodificar);

                SqlDataReader datos = cmd.ExecuteReader();

                while (datos.Read())
                {
                    // fechahora is split back into the yyyy-MM-dd and HH:mm texts the page uses,
                    // and InsertarDatos joins these same formats again on save.
                    TextBoxStartDate.Text = ((DateTime)datos["fechahora"]).ToString("yyyy-MM-dd");
                    TextBoxStartHour.Text = ((DateTime)datos["fechahora"]).ToString("HH:mm");
                    TextBox4.Text = (string)datos["mensaje"];
                    // Each column is cast directly, so datosusuario_id and diarepetido must be
                    // non-null ints, avisado and msgrepetido non-null bits, and mensaje a non-null
                    // string. DropDownList2 must already contain an item for the stored
                    // diarepetido value.
                    DropDownList1.SelectedValue = ((int)datos["datosusuario_id"]).ToString();
                    defaultCheck1.Checked = (bool)datos["avisado"];
                    defaultCheck2.Checked = (bool)datos["msgrepetido"];
                    DropDownList2.SelectedValue = ((int)datos["diarepetido"]).ToString();

                    // Of horarepetido only the hour and minute are shown; its date part is not
                    // loaded into any control.
                    TextBox5.Text =((DateTime)datos["horarepetido"]).ToString("HH:mm");
                }

                conn.Close();
            }
        }
        private void CargaDropDownList1()
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                string query1 = "Select * from DatosUsuario order by datosusuario_id ASC ";

                SqlDataAdapter datos = new SqlDataAdapter(query1, conn);

                DataTable dt1 = new DataTable();

                datos.Fill(dt1);

                DropDownList1.DataSource = dt1;
                DropDownList1.DataBind();
                DropDownList1.DataTextField = "nombre";
                DropDownList1.DataValueField = "datosusuario_id";
                DropDownList1.DataBind();

                DropDownList1.Items.Insert(0, new ListItem("", ""));

                conn.Close();
            }
        }

        private void InsertarDatos(string idmodificar = "")
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                //Aquí está la conversión del formato de hora y fecha
                DateTime fechahora = DateTime.Parse(TextBoxStartDate.Text + " " + TextBoxStartHour.Text);

                // Both parses run before the message and recipient checks and use the current
                // culture, so date or hour text that cannot be read throws a FormatException, and
                // its message is what the user sees. horarepetido borrows the start date only so
                // that the text parses; only its HH:mm part is written later.
                DateTime horarepetido = DateTime.Parse(TextBoxStartDate.Text + " " + TextBox5.Text);

                // The same checks serve both modes: both fields empty gives one combined message,
                // and otherwise the message is checked before the recipient.
                if (TextBox4.Text == "" && DropDownList1.SelectedValue == "")
                { throw new System.Exception("ERROR - No se ha introducido ni un mensaje válido en el campo 'Mensaje' ni un nombre válido en el campo 'Destinatario'. "); }
                else
                {
                    if (TextBox4.Text == "")
                    {
                        throw new System.Exception("ERROR - No se ha introducido un mensaje válido en el campo 'Mensaje'. ");
                    }
                    if (DropDownList1.SelectedValue == "")
                    {
                        throw new System.Exception("ERROR - No se ha introducido un nombre válido en el campo 'Destinatario'. ");
                    }
                }
                if (idmodificar == "")
                {
                    // The dates are placed into the SQL as literal text and converted by SQL
                    // Server with style 102. A start hour of 14:30 becomes the text yyyy-MM-dd
                    // 14:30 with the chosen date. The repeat hour is sent as HH:mm alone, so its
                    // stored date part is SQL Server's default base date. The two flags become a
                    // literal 1 or 0, and the message, recipient and repeat day are parameters.
                    SqlCommand cmd = new SqlCommand("insert into Aviso(fechahora, mensaje, datosusuario_id, avisado, msgrepetido, diarepetido, horarepetido) values(CONVERT(Datetime,'"
                    + fechahora.ToString("yyyy-MM-dd HH:mm") + "', 102),@mensaje,@datosusuario_id," + ((defaultCheck1.Checked == true ? "1" : "0")) + "," + (defaultCheck2.Checked == true ? "1" : "0")
                    + ",@diarepetido, CONVERT(Datetime,'" + horarepetido.ToString("HH:mm") + "', 102))",conn);
                    cmd.Parameters.AddWithValue("@mensaje", TextBox4.Text);
                    cmd.Parameters.AddWithValue("@datosusuario_id", DropDownList1.SelectedValue);
                    cmd.Parameters.AddWithValue("@diarepetido", DropDownList2.SelectedValue);


                    cmd.ExecuteNonQuery();
                }
                else
                {
                    // Builds the same values as the insert, matched by aviso_id. avisado is taken
                    // from an int rather than a string, which produces the same 1 or 0 text.
                    SqlCommand cmd = new SqlCommand("update Aviso set fechahora = (CONVERT(Datetime,'" + fechahora.ToString("yyyy-MM-dd HH:mm") + "', 102)),mensaje =@mensaje"
                        + ",datosusuario_id=@datosusuario_id, avisado=" + ((defaultCheck1.Checked == true ? 1 : 0))
                        + ", msgrepetido=" + (defaultCheck2.Checked == true ? "1" : "0") + ",diarepetido=@diarepetido" + 
                        ", horarepetido=CONVERT(Datetime,'" + horarepetido.ToString("HH:mm") + "', 102) where aviso_id =@id",conn);
                    cmd.Parameters.AddWithValue("@mensaje", TextBox4.Text);
                    cmd.Parameters.AddWithValue("@datosusuario_id", DropDownList1.SelectedValue);
                    cmd.Parameters.AddWithValue("@diarepetido", DropDownList2.SelectedValue);
                    cmd.Parameters.AddWithValue("@id", idmodificar);


                    // An id with no Aviso row updates nothing and raises no error, so the caller
                    // still redirects.
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
                TextBoxStartDate.Text = "";
                TextBoxStartHour.Text = "";
                TextBox4.Text = "";
                TextBoxStartDate.Focus();
            }
        }
        private string EditarRegistro()
        {
            //Recibimos un valor por URL y decodificamos
            String idUrl;
            // No id gives an empty string, which means a new notice. An id is URL-decoded and then
            // HTML-encoded, so a numeric id such as 42 is returned unchanged.
            if (Request.QueryString["id"] == null) { idUrl = ""; }
            else { idUrl = Server.UrlDecode(Request.QueryString["id"]); }
            return Server.HtmlEncode(idUrl);
        }
    }
}
