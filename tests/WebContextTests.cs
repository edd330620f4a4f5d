/*
 * Runs code that reads HttpContext.Current without a web server. Request fakes a worker request
 * carrying a chosen cookie, content type and body, and each test installs a new HttpContext built
 * on it before making its calls. The constructor rebuilds the database and sets the application's
 * virtual path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using WebApplication1;
using Xunit;

namespace Tests
{
    // a request outside a host, with its cookie, its body and ~/ mapped to a folder of the test's
    class Request : SimpleWorkerRequest
    {
        readonly string root, cookie, contentType;
        readonly byte[] body;

        public Request(string root, string cookie = null, string contentType = null, byte[] body = null)
            : base("/", root, "default.aspx", "", new StringWriter())
        {
            this.root = root; this.cookie = cookie; this.contentType = contentType; this.body = body;
        }

        /// <summary>
        /// A body turns the request into a POST, which form and file parsing need.
        /// </summary>
        public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override string GetKnownRequestHeader(int index)
        {
            // Content-Length comes from the body; every other header is absent.
            return index == HeaderCookie ? cookie : index == HeaderContentType ? contentType
                : index == HeaderContentLength && body != null ? body.Length.ToString() : null;
        }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// The leading slash is trimmed so Path.Combine keeps root: "/UploadFiles" maps to
        /// root/UploadFiles.
        /// </summary>
        public override string MapPath(string path) { return Path.Combine(root, path.TrimStart('/')); }
    }

    public class WebContextTests
    {
        readonly string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");

        public WebContextTests()
        {
            TestDb.Fresh();
            // Code building paths from ~/ needs an application virtual path, which no host
            // supplies here.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        [Fact]
        public void CustomIdentityReadsTheTicketAndTheAgeCookie()
        {
            var ticket = new FormsAuthenticationTicket("张三", false, 30);
            HttpContext.Current = new HttpContext(new Request(root, "age=20"));
            var identity = new CustomIdentity(ticket);
            Assert.Equal("张三", identity.Name);
            Assert.Equal("20", identity.age);

            // Without an age cookie the identity is expected to fall back to "163" and write it to
            // the response.
            HttpContext.Current = new HttpContext(new Request(root));
            Assert.Equal("163", new CustomIdentity(ticket).age);
            Assert.Equal("163", HttpContext.Current.Response.Cookies["age"].Value);
        }

        [Fact]
        public void ToUploadSavesTheFileAndRecordsItsName()
        {
            // One multipart part named file, from photo.png, holding the text picture, between
            // lines of boundary b.
            var body = Encoding.UTF8.GetBytes("--b\r\nContent-Disposition: form-data; name=\"file\"; filename=\"photo.png\"\r\n"
                + "Content-Type: image/png\r\n\r\npicture\r\n--b--\r\n");
            HttpContext.Current = new HttpContext(new Request(root, null, "multipart/form-data; boundary=b", body));
            new UserDal().ToUpload(HttpContext.Current.Request.Files["file"], "合同");
            // The second upload passes no name, so the stored name is expected to be the upload's
            // file name.
            new UserDal().ToUpload(HttpContext.Current.Request.Files["file"]);

            var rows = new MyDb().Files.OrderBy(f => f.id).ToList();
            Assert.Equal(new[] { "合同", "photo.png" }, rows.Select(f => f.fileName));
            Assert.Equal(Path.Combine(root, "UploadFiles"), Path.GetDirectoryName(rows[1].fullUrl));
            // Only the saved file's name shape is checked: four digits, five dash-led two-digit
            // groups, a dash, 32 hex digits and .png.
            Assert.Matches(@"^\d{4}(-\d\d){5}-[0-9a-f]{32}\.png$", Path.GetFileName(rows[1].fullUrl));
            Assert.NotEqual(rows[0].fullUrl, rows[1].fullUrl);
            Assert.Equal("picture", File.ReadAllText(rows[1].fullUrl));
        }
    }
}
