/*
 * Checks the running site over HTTP. GET requests confirm each page carries its client proxies,
 * and JSON POST requests call BindData and getGrad through the AjaxPro handler and an ASP.NET page
 * method.
 */
using System;
using System.Net;
using System.Text;
using Xunit;

namespace Tests
{
    // against the site that test.sh serves, as start.sh does, on 127.0.0.1:$PORT
    public class WebTests
    {
        static readonly string Site = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080");
        /// <summary>
        /// 32 hex digits match no student name, so searches come back empty whatever the database
        /// holds.
        /// </summary>
        static readonly string NoSuchName = Guid.NewGuid().ToString("N");

        static string Get(string path)
        {
            // UTF-8 lets the Chinese text in the answers decode correctly.
            return new WebClient { Encoding = Encoding.UTF8 }.DownloadString(Site + path);
        }

        static string Post(string path, string json)
        {
            var web = new WebClient { Encoding = Encoding.UTF8 };
            // ASP.NET page methods answer only requests sent as application/json.
            web.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
            return web.UploadString(Site + path, json);
        }

        [Fact]
        public void PagesCarryTheirProxies()
        {
            var page = Get("/NewFolder2/HelloAjaxNet.aspx");
            Assert.Contains("<form method=\"post\" action=\"HelloAjaxNet.aspx\" id=\"form1\">", page);
            // The object path follows the type's full name, with one function per Ajax method.
            Assert.Contains("window.WebApplication1.NewFolder2.HelloAjaxNet.BindData = function", page);
            Assert.Contains("BindData:function(keyword,page,rows,", page);
            var angular = Get("/NewFolder2/HelloAjaxNetAngular1.aspx");
            Assert.Contains("window.WebApplication1.NewFolder2.HelloAjaxNetAngular1.updateStu = function", angular);
        }

        [Fact]
        public void AjaxProHandlerAnswersEachPage()
        {
            Assert.Contains("{\"id\":1,\"gradName\":\"一年级\"}",
                Post("/ajaxpro/WebApplication1.NewFolder2.HelloAjaxNet.ashx?method=getGrad", "{}"));
            // The AjaxPro answer wraps the result in value; an empty search gives null rows and
            // total 0.
            Assert.Equal("{\"value\":{\"rows\":null,\"total\":0}}",
                Post("/ajaxpro/WebApplication1.NewFolder2.HelloAjaxNetAngular1.ashx?method=BindData",
                    "{\"keyword\":\"" + NoSuchName + "\",\"page\":1,\"rows\":3}"));
        }

        [Fact]
        public void PageMethodBindDataAnswers()
        {
            // The page method wraps the same result in d.
            Assert.Equal("{\"d\":{\"rows\":null,\"total\":0}}",
                Post("/NewFolder2/HelloAjaxNet.aspx/BindData", "{\"keyword\":\"" + NoSuchName + "\",\"page\":1,\"rows\":3}"));
        }
    }
}
