/*
 * Shows one DatosUsuario row picked by the id query value and deletes it when the user confirms.
 * On the first request, Page_Load reads the id through EditarRegistro and CargaGrid1 binds that
 * row into GridView1. On the confirm postback, Button1_Click reads the same id again from the URL,
 * runs EliminarDatos and returns to TablaDestinatarios.aspx. Button2_Click returns without
 * deleting, and a delete that throws keeps the user here with the exception text shown in
 * mensajer.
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
    public partial class BorrarDestinatarios : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is bound only on the first request; on the button postbacks it is restored
            // from view state, so the row stays on screen without a second query.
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

                SqlCommand cmd = new SqlCommand("select datosusuario_id as ID_Destinatario,numero as Número, nombre as Nombre from DatosUsuario where datosusuario_id =@id;", conn);
                cmd.Parameters.AddWithValue("@id", idmodificar);
                SqlDataAdapter adap = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();

                adap.Fill(dt);
                GridView1.DataSource = dt;
                GridView1.DataBind();
                // With no matching row the grid has no header or footer row to adjust, so the
                // thead and tfoot sectioning runs only when at least one row was bound.
                if (GridView1.Rows.Count > 0)
                {
                    GridView1.HeaderRow.TableSection = TableRowSection.TableHeader;
                    GridView1.UseAccessibleHeader = true;
                    GridView1.FooterRow.TableSection = TableRowSection.TableFooter;

                }
                // The filled table and an ascending direction are kept in view state, so they
                // travel with the page across its postbacks.
                ViewState["dirState"] = dt;
                ViewState["sortdr"] = "Asc";
                conn.Close();
            }
        }
        private string EditarRegistro()
        {
            //Recibimos un valor por URL y decodificamos
            String idUrl;
            // A missing id becomes an empty string, and that empty string is what the select and
            // the delete then receive as @id. A present id is URL-decoded and then HTML-encoded,
            // so a plain numeric id such as 42 comes back unchanged.
            if (Request.QueryString["id"] == null) { idUrl = ""; }
            else { idUrl = Server.UrlDecode(Request.QueryString["id"]); }
            return Server.HtmlEncode(idUrl);
        }
        private void EliminarDatos(string idmodificar)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("delete from DatosUsuario where datosusuario_id =@id;", conn);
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
                // Reached only when the delete did not throw, so a failed delete never navigates
                // away.
                Response.Redirect("TablaDestinatarios.aspx");
            }
            catch (Exception ex)
            {
                mensajer.InnerText = ex.Message;
                mensajer.Attributes.Add("Style", "Display:block");
            }
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            Response.Redirect("TablaDestinatarios.aspx");
        }
    }
}
