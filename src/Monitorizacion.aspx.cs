/*
 * Form for creating or editing a monitoring entry: a URL, the recipient it belongs to (picked from
 * DatosUsuario in DropDownList1) and two flags, active and secure connection. On the first
 * request, Page_Load fills the recipient list and then, when the id query value is present, loads
 * the existing row into the controls. Button_Click1 validates the input and inserts or updates
 * through InsertarDatos, then returns to TablaMonitorizacion.aspx. Any exception message is shown
 * in mensajer instead.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace BeldeVel
{
    public partial class monitorizacion : Page
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The list must be filled before modificarbd sets SelectedValue, because a
                // selected value has to match an item that already exists in the list.
                CargaDropDownList1();

                String idmodificar = EditarRegistro();
                // An empty id leaves the form blank for a new entry, with the blank recipient item
                // selected.
                if (idmodificar != "")
                {
                    modificarbd(idmodificar);
                }
            }
        }
        private void modificarbd(string idmodificar)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("select * from Monitorizacion where monitorizacion_id = @id",conn);
                cmd.Parameters.AddWithValue("@id", idmodificar);

                SqlDataReader datos = cmd.ExecuteReader();

                while (datos.Read())
                {
                    // Columns are read by name and cast directly, so urlweb must be a non-null
                    // string, datosusuario_id an int, and activo and https non-null bits.
                    // defaultCheck2 mirrors activo and defaultCheck1 mirrors https.
                    TextBox1.Text = (string)datos["urlweb"];
                    DropDownList1.SelectedValue = ((int)datos["datosusuario_id"]).ToString();
                    defaultCheck2.Checked = (bool)datos["activo"];
                    defaultCheck1.Checked = (bool)datos["https"];
                }
                conn.Close();
            }
        }
        private void CargaDropDownList1()
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                string query1 = "Select * from DatosUsuario order by datosusuario_id ASC";

                SqlDataAdapter datos = new SqlDataAdapter(query1, conn);

                DataTable dt1 = new DataTable();

                datos.Fill(dt1);

                DropDownList1.DataSource = dt1;
                // This first DataBind runs before the text and value fields are set. The second
                // DataBind below rebinds with nombre as the visible text and datosusuario_id as
                // the value, and that second binding decides the items.
                DropDownList1.DataBind();
                DropDownList1.DataTextField = "nombre";
                DropDownList1.DataValueField = "datosusuario_id";
                DropDownList1.DataBind();

                // The blank item is inserted after binding, so the bind does not clear it. Its
                // empty value is what InsertarDatos treats as no recipient chosen.
                DropDownList1.Items.Insert(0, new ListItem("", ""));

                conn.Close();
            }
        }
        protected void Button_Click1(object sender, EventArgs e)
        {
            try
            {
                String idmodificar = EditarRegistro();
                InsertarDatos(idmodificar);
                // Runs only when InsertarDatos returned without throwing; otherwise the catch
                // keeps the user here with the message.
                Response.Redirect("TablaMonitorizacion.aspx");
            }
            catch (Exception ex)
            {
                mensajer.InnerText = ex.Message;
                mensajer.Attributes.Add("Style", "Display:block");
            }
        }
        protected void Button_Click2(object sender, EventArgs e)
        {
            Response.Redirect("TablaMonitorizacion.aspx");
        }
        private void InsertarDatos(string idmodificar = "")
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                // An empty id creates a new row; otherwise the row with that monitorizacion_id is
                // updated. Both branches run the same validation before touching the table.
                if (idmodificar == "")
                {
                    conn.Open();
                    // When both the URL and the recipient are missing, the user gets the combined
                    // message. Otherwise the URL is checked before the recipient, so only the
                    // first problem is reported.
                    if (TextBox1.Text == "" && DropDownList1.SelectedValue == "")
                    { throw new System.Exception("ERROR - No se ha introducido ni un URL válido en el campo 'URL Web' ni un nombre válido en el campo 'Destinatario'. "); }
                    else
                    {
                        if (TextBox1.Text == "" )
                        {
                            throw new System.Exception("ERROR - No se ha introducido un URL válido en el campo 'URL Web'. ");
                        }
                        if (DropDownList1.SelectedValue == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un nombre válido en el campo 'Destinatario'. ");
                        }
                    }
                    // The two flags are placed into the SQL text as a literal 1 or 0, while the
                    // URL and the recipient are parameters. For example, with active checked and
                    // secure unchecked, the values list reads (@urlweb,1,@datosusuario_id,0).
                    SqlCommand cmd = new SqlCommand("insert into Monitorizacion(urlweb,activo,datosusuario_id,https) values(@urlweb," 
                        + ((defaultCheck2.Checked==true?"1":"0")) + ",@datosusuario_id," + (defaultCheck1.Checked == true ? "1" : "0") +")",conn);
                    cmd.Parameters.AddWithValue("@urlweb", TextBox1.Text);
                    cmd.Parameters.AddWithValue("@datosusuario_id", DropDownList1.SelectedValue);


                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
                else
                {
                    conn.Open();
                    if (TextBox1.Text == "" && DropDownList1.SelectedValue == "")
                    { throw new System.Exception("ERROR - No se ha introducido ni un URL válido en el campo 'URL Web' ni un nombre válido en el campo 'Destinatario'. "); }
                    else
                    {
                        if (TextBox1.Text == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un URL válido en el campo 'URL Web'. ");
                        }
                        if (DropDownList1.SelectedValue == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un nombre válido en el campo 'Destinatario'. ");
                        }
                    }
                    // The flags are placed into the SQL text as in the insert: with both boxes
                    // unchecked, the text contains activo = 0 and https = 0. Unlike the recipient
                    // form, this page does not clear its controls after saving.
                    SqlCommand cmd = new SqlCommand("update Monitorizacion set urlweb = @urlweb, activo = " + ((defaultCheck2.Checked == true ? "1" : "0"))+ 
                        ",datosusuario_id = @datosusuario_id, https = " + (defaultCheck1.Checked == true ? "1" : "0") + " where monitorizacion_id = @id",conn);
                    cmd.Parameters.AddWithValue("@urlweb", TextBox1.Text);
                    cmd.Parameters.AddWithValue("@datosusuario_id", DropDownList1.SelectedValue);
                    // If no row has this monitorizacion_id, nothing is updated and no error is
                    // raised, so the redirect still follows.
                    cmd.Parameters.AddWithValue("@id", idmodificar);

                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
        }
        private string EditarRegistro() 
        {
            //Recibimos un valor por URL y decodificamos
            String idUrl;
            // A missing id yields an empty string, which selects create mode. A present id is
            // URL-decoded and then HTML-encoded, so a plain number such as 42 comes back the same.
            if (Request.QueryString["id"] == null) { idUrl = ""; }
            else { idUrl = Server.UrlDecode(Request.QueryString["id"]); }
            return Server.HtmlEncode(idUrl);
        }
    }
}
