namespace BeldeVel
{
    public partial class TablaRegistro
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox TextBoxStartDate;

        protected global::System.Web.UI.WebControls.TextBox TextBoxStartHour;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mensajer;

        protected global::System.Web.UI.WebControls.Button Button2;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.Button Button3;
    }
}
