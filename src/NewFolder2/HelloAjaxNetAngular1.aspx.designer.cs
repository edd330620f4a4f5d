namespace WebApplication1.NewFolder2
{
    public partial class HelloAjaxNetAngular1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
