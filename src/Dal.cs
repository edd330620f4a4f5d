/*
 * Supplies the fixed hobby choices and a keyword-filtered, paged student query, and defines an
 * identity built from a forms authentication ticket. BindData projects students into a flat shape
 * that includes the grade name, works out the page count, clamps the requested page into range and
 * passes the ordered query to DataList. CustomIdentity takes its name from the ticket and reads or
 * seeds an age cookie through the request it was created in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace WebApplication1
{
    public class Dal
    {
        /// <summary>
        /// Builds new items on every call, so a caller may set Checked on the result without
        /// affecting later calls.
        /// </summary>
        public List<CheckboxItem> GetAllFavors()
        {
            List<CheckboxItem> listItem = new List<CheckboxItem>();
            CheckboxItem s1 = new CheckboxItem();
            s1.id = "1";
            s1.name = "basketball";
            CheckboxItem s2 = new CheckboxItem();
            s2.id = "2";
            s2.name = "tennis";
            CheckboxItem s3 = new CheckboxItem();
            s3.id = "3";
            s3.name = "sweimming";
            listItem.Add(s1);
            listItem.Add(s2);
            listItem.Add(s3);
            return listItem;
        }
        public DataEntity BindData(string keyword, int page, int rows)
        {
            //获取数据
            var key = keyword;
            // A null keyword becomes empty, so Contains matches every name.
            if (key == null) key = "";
            int loadIndex = 1;//加载页
            int rowCount = 3;//每页行数,页大小
            // Zero for page or rows keeps the defaults of page 1 and 3 rows.
            if (page != 0) loadIndex = page;
            if (rows != 0) rowCount = rows;
            var db = new MyDb();
            var students = db.Students.Where(studentInfo =>studentInfo.name.Contains(key)).Select(studentInfo => new
            {
                stuNo = studentInfo.stuNo,
                name = studentInfo.name,
                age = studentInfo.age,
                GradId = (int?)studentInfo.grad.id,
                gradName = studentInfo.grad.gradName,
                isChecked = studentInfo.isChecked,
                createDate = studentInfo.createDate,
                favors=studentInfo.favors

            });
            // Rounds up: 7 matches at 3 rows gives 7 % 3 = 1, so 7 / 3 + 1 = 3 pages, and a
            // request for page 5 is then clamped to 3.
            var pageCount = students.Count() % rowCount == 0
               ? students.Count() / rowCount
               : students.Count() / rowCount + 1;//满页
            // With no matches pageCount is 0, so loadIndex becomes 0 and rows below stays null.
            if (loadIndex > pageCount)
                loadIndex = pageCount;
            else if (loadIndex < 1)
                loadIndex = 1;
            var entity = new DataEntity();
            if (students.Count() > 0)
            {
                // The template object repeats the projection's member names in the same order;
                // only the Value of the result is kept.
                entity.rows = DataList<object>.Create(students.OrderBy(r=>r.stuNo), new
                {
                    stuNo = 1,
                    name = "",
                    age = 1,
                    GradId = (int?)0,
                    gradName = "",
                    isChecked = (bool?)true,
                    createDate = (DateTime?)DateTime.MinValue,
                    favors = ""
                }, loadIndex, rowCount).Value;
            }
            entity.total = students.Count();

            return entity;
        }
    }
    //自定义Id结构
    public class CustomIdentity : System.Security.Principal.IIdentity
    {
        System.Web.Security.FormsAuthenticationTicket ticket; // FormsAuthenticationTicket类,包含cookie中存储的有关 FormsAuthentication对象的信息，对象提供用于控制ASP.NET 应用程序中的窗体身份验证的方法。
        private System.Web.HttpContext context = System.Web.HttpContext.Current;
        // 构造函数.
        public CustomIdentity(System.Web.Security.FormsAuthenticationTicket ticket)
        {
            this.ticket = ticket;
        }
        public string AuthenticationType
        {

            get { return "Custom"; }

        }
        public bool IsAuthenticated

        {

            get { return true; }

        }
        public string Name
        {
            get
            {
                return ticket.Name;

            }
        }
        // 访问FormsAuthenticationTicket对象.
        public System.Web.Security.FormsAuthenticationTicket Ticket
        {

            get { return ticket; }

        }

        public string age
        {
            get
            {
                // A missing or empty age cookie is replaced by a fixed default with a one-day
                // expiry, which is written to the response and returned.
                var cookie = context.Request.Cookies["age"];
                if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                {
                    cookie = new System.Web.HttpCookie("age", "163");
                    cookie.Expires = DateTime.Now.AddDays(1);
                    context.Response.Cookies.Add(cookie);
                }
                return cookie.Value;
            }
        }
    }
}
