/*
 * Shows one monitoring entry, with its recipient's name, for the id in the query string, and
 * deletes that entry when the user confirms. Page_Load binds the row into GridView1 once, using
 * EditarRegistro and CargaGrid1. Button1_Click reads the id from the URL again, removes the
 * Monitorizacion row and returns to TablaMonitorizacion.aspx. Button2_Click returns without
 * deleting, and any delete error is written into mensajer and made visible.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Web.UI.WebControls;

namespace BeldeVel
{
    public partial class BorrarMonitorizacion : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is bound only on the first request; on the button postbacks it is kept by
            // view state, so the row is still shown when a button is clicked.
            if (!IsPostBack)
            {
                String idmodificar = EditarRegistro();
                CargaGrid1(idmodificar);
            }
        }
        private void CargaGrid1(string idmodificar)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                // Because of the INNER JOIN and the activo = 1 filter, an inactive entry, or one
                // whose datosusuario_id has no DatosUsuario row, shows an empty grid. The delete
                // below still removes such an entry, because it matches on monitorizacion_id
                // alone.
                SqlCommand cmd = new SqlCommand("select Monitorizacion.monitorizacion_id as ID_Monitorización," +
                    "Monitorizacion.urlweb as URL_Web,DatosUsuario.nombre as Nombre,Monitorizacion.https as Conexion_segura " +
                    "from Monitorizacion INNER JOIN DatosUsuario ON Monitorizacion.datosusuario_id = DatosUsuario.datosusuario_id " +
                    "where Monitorizacion.activo = 1 and monitorizacion_id =@id;", conn);
                cmd.Parameters.AddWithValue("@id", idmodificar);
                SqlDataAdapter adap = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();

                adap.Fill(dt);
                GridView1.DataSource = dt;
                GridView1.DataBind();
                // The thead and tfoot sections are set only when rows were bound, because an empty
                // grid has no header or footer row to adjust.
                if (GridView1.Rows.Count > 0)
                {
                    GridView1.HeaderRow.TableSection = TableRowSection.TableHeader;
                    GridView1.UseAccessibleHeader = true;
                    GridView1.FooterRow.TableSection = TableRowSection.TableFooter;

                }
                // The filled table and an ascending direction are stored in view state, so they
                // persist across this page's postbacks.
                ViewState["dirState"] = dt;
                ViewState["sortdr"] = "Asc";
                conn.Close();
            }
        }
        private string EditarRegistro()
        {
            //Recibimos un valor por URL y decodificamos
            String idUrl;
            // A missing id yields an empty string. A present id is URL-decoded and then
            // HTML-encoded, so a numeric id such as 42 passes through unchanged.
            if (Request.QueryString["id"] == null) { idUrl = ""; }
            else { idUrl = Server.UrlDecode(Request.QueryString["id"]); }
            return Server.HtmlEncode(idUrl);
        }
        private void EliminarDatos(string idmodificar)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("delete from Monitorizacion where monitorizacion_id =@id;", conn);
                cmd.Parameters.AddWithValue("@id", idmodificar);

                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                String idmodificar = EditarRegistro();
                EliminarDatos(idmodificar);
                // Runs only after the delete returned without an exception, so a failure leaves
                // the user on this page with the message visible.
                Response.Redirect("TablaMonitorizacion.aspx");
            }
            catch (Exception ex)
            {
                mensajer.InnerText = ex.Message;
                mensajer.Attributes.Add("Style", "Display:block");
            }
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            Response.Redirect("TablaMonitorizacion.aspx");
        }
    }
}
