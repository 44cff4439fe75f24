/*
 * Lists notices from the Aviso table in GridView1, each joined to its user's name, with a form to
 * show only notices later than a chosen date and hour. On first load, Page_Load fills the grid and
 * sets the date and hour boxes to the current moment. The filter button checks both boxes, runs a
 * parameterised query and rebinds the same grid, or shows an error in mensajer. Both loading paths
 * store the bound table and "Asc" in view state under "dirState" and "sortdr". The two other
 * buttons only redirect.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BeldeVel
{
    public partial class TablaRegistro : System.Web.UI.Page
    {
        //LOAD#############################

        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs only on the first GET, so on postbacks the boxes keep what the user typed.
            if (!IsPostBack)
            {

                CargaGrid1();

                TextBoxStartDate.Text = DateTime.Now.ToString("yyyy-MM-dd");


                // A 24-hour time such as "14:05"; with the date it forms the filter moment.
                TextBoxStartHour.Text = DateTime.Now.ToString("HH:mm");

            }
        }



        //CARGA GRID##############################

        private void CargaGrid1()
        {

            using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
            {

                cn.Open();
                // The LEFT JOIN keeps notices with no matching user, giving an empty Nombre.
                // DATENAME turns diarepetido into a weekday name, and FORMAT turns horarepetido
                // into "HH:mm" text.
                SqlCommand cmd = new SqlCommand("select Aviso.aviso_id as ID_Aviso,Aviso.fechahora as Fecha_Hora,Aviso.mensaje as Mensaje,Datosusuario.nombre as Nombre, Aviso.avisado as Avisado, Aviso.msgrepetido as Repetir_mensaje,(SELECT DATENAME(WEEKDAY,Aviso.diarepetido)) as Dia_repeticion,FORMAT(Aviso.horarepetido ,'HH:mm')as Hora_repetir from Aviso LEFT JOIN DatosUsuario ON Aviso.datosusuario_id = DatosUsuario.datosusuario_id order by fechahora ASC; ", cn);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                GridView1.DataSource = dt;
                GridView1.DataBind();
                // With no data rows, the header and footer rows may not exist, so they are only
                // marked as thead and tfoot when rows were bound.
                if (GridView1.Rows.Count > 0)
                {
                    GridView1.HeaderRow.TableSection = TableRowSection.TableHeader;
                    GridView1.UseAccessibleHeader = true;
                    GridView1.FooterRow.TableSection = TableRowSection.TableFooter;
                }
                // Kept in view state so later postbacks of this page can read the bound table and
                // direction.
                ViewState["dirState"] = dt;
                ViewState["sortdr"] = "Asc";
                cn.Close();
            }
        }



        //BOTON NUEVO REGISTRO#####################################

        protected void Button_Click1(object sender, EventArgs e)
        {
            Response.Redirect("Registro.aspx");

        }

        //BOTON FILTRAR POR FECHA####################################

        protected void Button2_Click(object sender, EventArgs e)
        {
            // Any exception, including a parse or database error, ends in the catch and shows its
            // message.
            try
            {
                //CONTROL CASILLAS VACIAS
                if (TextBoxStartDate.Text == "" && TextBoxStartHour.Text == "")
                {
                    throw new Exception("ERROR - Introduzca una fecha y hora válidas. ");

                }

                if (TextBoxStartDate.Text == "")
                {
                    throw new Exception("ERROR - Introduzca una fecha válida. ");

                }

                if (TextBoxStartHour.Text == "")
                {
                    throw new Exception("ERROR - Introduzca una hora válida. ");

                }

                using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["conexionprueba"].ToString()))
                {

                    cn.Open();

                    // Parsed with the server's current culture; text that does not parse throws
                    // FormatException.
                    DateTime fechaxfiltrar = DateTime.Parse(TextBoxStartDate.Text + " " + TextBoxStartHour.Text);
                    // Uses a strict greater-than, so a notice at exactly the entered moment is
                    // left out. Unlike the load query, this one returns diarepetido and
                    // horarepetido unformatted.
                    SqlCommand cmd = new SqlCommand("select Aviso.aviso_id as ID_Aviso,Aviso.fechahora as Fecha_Hora,Aviso.mensaje as Mensaje,Datosusuario.nombre as Nombre,Aviso.avisado as Avisado,Aviso.msgrepetido as Repetir_mensaje,Aviso.diarepetido as Dia_repetir,Aviso.horarepetido as Hora_repetir from Aviso LEFT JOIN DatosUsuario ON Aviso.datosusuario_id = DatosUsuario.datosusuario_id where Aviso.fechahora > @fechaxfiltrar order by fechahora ASC; ", cn);
                    cmd.Parameters.Add("@fechaxfiltrar", SqlDbType.DateTime).Value = fechaxfiltrar;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    da.Fill(dt);

                    GridView1.DataSource = dt;
                    GridView1.DataBind();
                    if (GridView1.Rows.Count > 0)
                    {
                        GridView1.HeaderRow.TableSection = TableRowSection.TableHeader;
                        GridView1.UseAccessibleHeader = true;
                        GridView1.FooterRow.TableSection = TableRowSection.TableFooter;
                    }
                    ViewState["dirState"] = dt;
                    ViewState["sortdr"] = "Asc";
                    cn.Close();
                }
                // Hides any error left from an earlier failed filter.
                mensajer.Attributes.Add("Style", "Display:none"); //OCULTO EL MENSAJE DE ERROR.

            }
            catch (Exception ex)
            {
                // On error, the grid keeps the rows it showed before.
                mensajer.InnerText = ex.Message;

                mensajer.Attributes.Add("Style", "Display:block"); //MUESTRO EL MENSAJE DE ERROR.

            }

        }



        //BOTON TODOS LOS REGISTROS###################################################
        protected void Button_Click2(object sender, EventArgs e)
        {
            // A fresh GET makes IsPostBack false, so Page_Load reloads every notice and resets the
            // boxes to now.
            Response.Redirect("TablaRegistro.aspx");

        }



    }
}
