namespace BeldeVel
{
    public partial class monitorizacion
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
        protected global::System.Web.UI.WebControls.CheckBox defaultCheck2;
        protected global::System.Web.UI.WebControls.CheckBox defaultCheck1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mensajer;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button Button2;
    }
}
