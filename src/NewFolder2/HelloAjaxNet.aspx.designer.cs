namespace WebApplication1.NewFolder2
{
    public partial class HelloAjaxNet
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;
    }
}
