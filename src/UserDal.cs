using System;
using System.Linq;
using System.Web;

namespace WebApplication1
{
    public class UserDal
    {
        public static StudentsInfo GetUser(string id)
        {
            int uid = -1;
            if (!int.TryParse(id, out uid)) uid = -1;

            var db = new MyDb();
            var set = db.Students.FirstOrDefault(r => r.stuNo == uid);
            if (set != null) return set;
            else throw new Exception("没有找到用户");
        }

        public static int Login(string loginName, string loginPwd)
        {
            var db = new MyDb();
            var set = db.Students.FirstOrDefault(r =>
                 r.loginName == loginName
                 && r.loginPwd == loginPwd);
           
            if (set == null) return -1;
            else return set.stuNo;

        }

        public void ToUpload(HttpPostedFile file, string filename_ = null)
        {
            var dir = HttpContext.Current.Server.MapPath("~/UploadFiles/");
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            var dot = file.FileName.LastIndexOf('.');
            var nn = dot >= 0 ? file.FileName.Substring(dot) : string.Empty;
            var fn = dir + String.Format("{0:yyyy-MM-dd-HH-mm-ss}-{1:N}{2}", DateTime.Now, Guid.NewGuid(), nn);
            file.SaveAs(fn);

            var db = new MyDb();
            var fs = new UploadFiles();
            if (!string.IsNullOrEmpty(filename_)) fs.fileName = filename_;
            else fs.fileName = file.FileName;
            fs.fullUrl = fn;
            db.Files.Add(fs);
            db.SaveChanges();

        }
    }
}
