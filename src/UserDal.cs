/*
 * Looks up and checks student records and stores uploaded files, each method opening its own MyDb
 * context. GetUser throws when no student matches; Login returns the matching student number or
 * -1; ToUpload saves the file under a new name and records its full disk path.
 */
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
            // A non-numeric id becomes -1 and still goes through the lookup below.
            if (!int.TryParse(id, out uid)) uid = -1;

            var db = new MyDb();
            var student = db.Students.FirstOrDefault(r => r.stuNo == uid);
            if (student != null) return student;
            else throw new Exception("没有找到用户");
        }

        public static int Login(string loginName, string loginPwd)
        {
            var db = new MyDb();
            var student = db.Students.FirstOrDefault(r =>
                 r.loginName == loginName
                 && r.loginPwd == loginPwd);
           
            // -1 covers both an unknown name and a wrong password.
            if (student == null) return -1;
            else return student.stuNo;

        }

        public void ToUpload(HttpPostedFile file, string fileName = null)
        {
            var dir = HttpContext.Current.Server.MapPath("~/UploadFiles/");
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            var dot = file.FileName.LastIndexOf('.');
            var extension = dot >= 0 ? file.FileName.Substring(dot) : string.Empty;
            // The name is a timestamp, a GUID and the text from the last dot: "report.pdf" keeps
            // ".pdf", and a name without a dot gets no extension.
            var path = dir + String.Format("{0:yyyy-MM-dd-HH-mm-ss}-{1:N}{2}", DateTime.Now, Guid.NewGuid(), extension);
            file.SaveAs(path);

            var db = new MyDb();
            var upload = new UploadFiles();
            if (!string.IsNullOrEmpty(fileName)) upload.fileName = fileName;
            else upload.fileName = file.FileName;
            upload.fullUrl = path;
            db.Files.Add(upload);
            db.SaveChanges();

        }
    }
}
