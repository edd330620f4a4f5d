/*
 * Code-behind whose AjaxPro methods let the page list, add and delete students and fetch grades,
 * with each call opening its own MyDb context. Page_Load registers the entity types and the page
 * with AjaxPro and turns on page methods. Through those page methods, the static BindData
 * delegates to Dal for the paged search.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace WebApplication1.NewFolder2
{
    public partial class HelloAjaxNet : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // GetCurrent relies on the page's ScriptManager being present.
            ScriptManager.GetCurrent(this.Page).EnablePageMethods = true;


            Utility.RegisterTypeForAjax(typeof(StudentsInfo));
            Utility.RegisterTypeForAjax(typeof(Grad));
            Utility.RegisterTypeForAjax(typeof(HelloAjaxNet));
            Utility.RegisterTypeForAjax(typeof(DataEntity));
        }
        [AjaxMethod]
        public void formSubmit()
        {
        }
        [AjaxMethod]
        public string getControlHtm()
        {
            MyDb db = new MyDb();

            GridView gv = new GridView();
            // ToList loads every student before projecting, because gradName is not a mapped
            // column and can only be read in memory.
            gv.DataSource = db.Students.ToList().Select(s => new { s.name, s.age, s.stuNo, s.loginName, s.createDate, s.isChecked, s.favors, s.GradId, s.gradName });
            gv.DataBind();
            StringWriter sw = new StringWriter();
            gv.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }


        [AjaxMethod]
        public string delStu(int id)
        {
            MyDb db = new MyDb();
            var stu = db.Students.FirstOrDefault(r => r.stuNo == id);
            if (stu != null)
            {
                db.Students.Remove(stu);
                db.SaveChanges();
            }
            // Returns ok whether or not a student with that number existed.
            return "ok";
        }

        [AjaxMethod]
        public List<Grad> getGrad()
        {
            MyDb db = new MyDb();
            return db.grads.ToList();
        }

        [AjaxMethod]
        public string addStu(StudentsInfo stu)
        {
            MyDb db = new MyDb();
            db.Students.Add(stu);
            db.SaveChanges();
            return "ok";
        }
        /// <summary>
        /// Static so that ASP.NET AJAX can expose it as a page method.
        /// </summary>
        [WebMethod]
        [AjaxMethod]
        public static DataEntity BindData(string keyword, int page, int rows)
        {
            return new Dal().BindData(keyword, page, rows);
        }

    }
   
}
