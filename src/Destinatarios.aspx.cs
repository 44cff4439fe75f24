/*
 * Form for creating or editing a recipient, with a number and a name, in DatosUsuario. The id
 * query value picks the mode: an empty id means insert, and any other value means that record is
 * loaded into TextBox1 and TextBox2 on the first request and updated on save. Button_Click1 runs
 * InsertarDatos and, if no exception escapes, returns to TablaDestinatarios.aspx. Validation
 * failures and database errors both surface as exception messages in mensajer.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace BeldeVel
{
    public partial class Destinatarios : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Prefilling only on the first request matters: Page_Load runs before the click
            // handler on the save postback, and reloading here would overwrite the user's edits
            // before InsertarDatos reads the boxes.
            if (!IsPostBack)
            {
                String idmodificar = EditarRegistro();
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
                // The postback goes to the same URL, so the id query value that selected edit mode
                // is still present and sends the save to the update branch.
                String idmodificar = EditarRegistro();
                InsertarDatos(idmodificar);
                Response.Redirect("TablaDestinatarios.aspx");
            }
            catch (Exception ex)
            {
                mensajer.InnerText = ex.Message;
                mensajer.Attributes.Add("Style", "Display:block");

            }
        }
        protected void Button_Click2(object sender, EventArgs e)
        {
            Response.Redirect("TablaDestinatarios.aspx");
        }
        private void modificarbd(string idmodificar)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("select * from DatosUsuario where datosusuario_id = @id",conn);
                cmd.Parameters.AddWithValue("@id", idmodificar);

                SqlDataReader datos = cmd.ExecuteReader();

                // With no matching row the boxes keep their empty values; if several rows matched,
                // the last one would win.
                while (datos.Read())
                {
                    // Ordinals 1 and 2 follow the column order of DatosUsuario, so reordering its
                    // columns changes which values land in each box. The cast on column 2 requires
                    // a non-null string there.
                    TextBox1.Text = datos.GetValue(1).ToString();
                    TextBox2.Text = (string)datos.GetValue(2);
                }
                conn.Close();
            }
        }
        private void InsertarDatos(string idmodificar = "")
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                // An empty id inserts a new recipient with activo fixed to 1. Any other id updates
                // the row with that datosusuario_id and leaves activo as it is.
                if (idmodificar == "")
                {
                    conn.Open();
                    // The both-empty case is checked first, so the user gets one combined message;
                    // otherwise the number is checked before the name. The connection is already
                    // open here, but the using block disposes of it when the exception propagates.
                    if (TextBox1.Text == "" && TextBox2.Text == "")
                    {
                        throw new System.Exception("ERROR - No se ha introducido ni un número válido en el campo 'Número' ni un nombre vàlido en el campo 'Nombre'. ");
                    }
                    else
                    {
                        if (TextBox1.Text == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un número válido en el campo Número. ");
                        }
                        if (TextBox2.Text == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un nombre válido en el campo Nombre. ");
                        }
                    }
                    SqlCommand cmd = new SqlCommand("insert into DatosUsuario (numero,nombre,activo) values(@numero,@nombre,1)",conn);
                    cmd.Parameters.AddWithValue("@numero", TextBox1.Text);
                    cmd.Parameters.AddWithValue("@nombre", TextBox2.Text);
                    //Cuando haces el insert puro, antes de guardarlo elimina los datos, para permitir la continuidad con otro usuario 
                    TextBox1.Text = "";
                    TextBox2.Text = "";

                    // The parameters already hold the old text, since strings are immutable, so
                    // clearing the boxes above does not change what is written. If this call
                    // throws, the page is shown again with the boxes empty.
                    cmd.ExecuteNonQuery();
                    conn.Close();


                }
                else
                {
                    conn.Open();
                    if (TextBox1.Text == "" && TextBox2.Text == "")
                    {
                        throw new System.Exception("ERROR - No se ha introducido ni un número válido en el campo 'Número' ni un nombre vàlido en el campo 'Nombre'. ");
                    }
                    else
                    {
                        // Same validation order as the insert branch: the combined message first,
                        // then the number, then the name.
                        if (TextBox1.Text == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un número válido en el campo Número. ");
                        }
                        if (TextBox2.Text == "")
                        {
                            throw new System.Exception("ERROR - No se ha introducido un nombre válido en el campo Nombre. ");
                        }
                    }
                    // If no row has this id, the update affects nothing and raises no error, so
                    // Button_Click1 still redirects.
                    SqlCommand cmd = new SqlCommand("update DatosUsuario set numero = @numero, nombre = @nombre WHERE datosusuario_id = @id",conn);
                    cmd.Parameters.AddWithValue("@numero", TextBox1.Text);
                    cmd.Parameters.AddWithValue("@nombre", TextBox2.Text);
                    cmd.Parameters.AddWithValue("@id", idmodificar);
                    TextBox1.Text = "";
                    TextBox2.Text = "";

                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
        }
        private string EditarRegistro()
        {
            //Recibimos un valor por URL y decodificamos
            String idUrl;
            // A missing id gives an empty string, which means insert mode. A present id is
            // URL-decoded and then HTML-encoded, so a numeric id such as 42 is returned unchanged.
            if (Request.QueryString["id"] == null) { idUrl = ""; }
            else { idUrl = Server.UrlDecode(Request.QueryString["id"]); }
            return Server.HtmlEncode(idUrl);
        }
    }
}
