/*
 * Serves AjaxPro calls that list, add, update and delete students, fetch grades and run the paged
 * keyword search through Dal, with each call opening its own MyDb context. Page_Load registers the
 * entity types and this page with AjaxPro. Unlike HelloAjaxNet, it does not enable ASP.NET AJAX
 * page methods, and its BindData is an instance method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AjaxPro;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1.NewFolder2
{
    public partial class HelloAjaxNetAngular1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(StudentsInfo));
            Utility.RegisterTypeForAjax(typeof(Grad));
            Utility.RegisterTypeForAjax(typeof(HelloAjaxNetAngular1));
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
            // Students are materialized first so that the unmapped gradName can be read during
            // projection.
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
            // Returns ok even when no student matched.
            return "ok";
        }

        [AjaxMethod]
        public List<Grad> getGrad()
        {
            MyDb db = new MyDb();
            return db.grads.ToList();
        }
        [AjaxMethod]
        public string updateStu(StudentsInfo stu)
        {
            MyDb db = new MyDb();

            // Loads the tracked row by stuNo and copies only age, name, GradId and favors onto it.
            // As a result, loginName, loginPwd, createDate and isChecked keep their stored values.
            StudentsInfo data = db.Students.FirstOrDefault(r => r.stuNo == stu.stuNo);
            if (data == null)
                return "数据未找到";
            else
            {
                data.age = stu.age;
                data.name = stu.name;
                data.GradId = stu.GradId;
                data.favors = stu.favors;
                
                db.SaveChanges();
                return "更新成功";
            }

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
        /// Not marked AjaxMethod, so AjaxPro does not expose it to scripts; it returns the number
        /// as text.
        /// </summary>
        public string a(int v)
        {
            return v.ToString();
        }
        [AjaxMethod]
        public DataEntity BindData(string keyword,int page, int rows)
        {
            return new Dal().BindData(keyword, page, rows);
        }
    
    }
}
