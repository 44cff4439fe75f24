/*
 * Lists every monitoring entry, active or not, with its URL, recipient name and flags, and links
 * to Monitorizacion.aspx to create a new one. Data is bound into GridView1 on the first request
 * only, and the grid keeps it across postbacks through view state.
 */
using System;
using System.Web.UI;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace BeldeVel
{
    public partial class TablaMonitorizacion : Page
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                CargaGrid1();
            }
                
        }
        protected void Button_Click1(object sender, EventArgs e)
        {
            // Without an id query value, Monitorizacion.aspx starts with empty controls, and its
            // save inserts a new entry.
            Response.Redirect("Monitorizacion.aspx");
        }
        private void CargaGrid1()
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {
                conn.Open();

                // The LEFT JOIN keeps entries whose datosusuario_id matches no DatosUsuario row,
                // and their Nombre cell is empty. Rows with activo = 0 are listed too, unlike the
                // lookup on the delete page.
                SqlCommand cmd = new SqlCommand("select Monitorizacion.monitorizacion_id as ID_Monitorización,Monitorizacion.urlweb as URL_Web,DatosUsuario.nombre as Nombre, " +
                    "Monitorizacion.https as Conexion_segura, Monitorizacion.activo as Activo from Monitorizacion LEFT JOIN DatosUsuario ON Monitorizacion.datosusuario_id = DatosUsuario.datosusuario_id;", conn);
                SqlDataAdapter adap = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();

                adap.Fill(dt);
                GridView1.DataSource = dt;
                GridView1.DataBind();
                // The header and footer sectioning runs only when at least one row was bound,
                // because an empty grid has neither row.
                if (GridView1.Rows.Count > 0)
                {
                    GridView1.HeaderRow.TableSection = TableRowSection.TableHeader;
                    GridView1.UseAccessibleHeader = true;
                    GridView1.FooterRow.TableSection = TableRowSection.TableFooter;

                }
                // The bound table and an ascending direction are stored in view state for this
                // page's later postbacks.
                ViewState["dirState"] = dt;
                ViewState["sortdr"] = "Asc";
                conn.Close();
            }

        }
    }
}
