using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using WebApplication1;
using WebApplication1.NewFolder2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class TestDb
    {
        static bool efReady;

        // a fresh database from the schema; EF reads its settings from the test's config before System.Web,
        // which swaps in its own configuration outside a host, is first touched
        public static void Fresh()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            File.Delete(Path.Combine(dir, "school.db"));
            using (var c = new SQLiteConnection("data source=" + Path.Combine(dir, "school.db")))
            {
                c.Open();
                new SQLiteCommand(File.ReadAllText(Path.Combine(dir, "schema.sql")), c).ExecuteNonQuery();
            }
            if (!efReady) efReady = new MyDb().grads.Any();
        }
    }

    public class DataTests
    {
        readonly HelloAjaxNetAngular1 page;

        public DataTests()
        {
            TestDb.Fresh();
            page = new HelloAjaxNetAngular1();
        }

        int Add(string name, string favors = null, int? gradId = 1)
        {
            Assert.Equal("ok", page.addStu(new StudentsInfo { name = name, age = 18, loginName = name, loginPwd = "pw", favors = favors, GradId = gradId }));
            return UserDal.Login(name, "pw");
        }

        static object Get(object row, string name) => row.GetType().GetProperty(name).GetValue(row);

        static List<object> Rows(DataEntity data) => (List<object>)data.rows;

        [Fact]
        public void BindDataSearchesStudentsOnBothPages()
        {
            Add("张三"); Add("李四"); Add("张五");
            var ajax = page.BindData("张", 1, 10);
            Assert.Equal(2, ajax.total);
            Assert.Equal(new object[] { "张三", "张五" }, Rows(ajax).Select(r => Get(r, "name")));
            Assert.Equal("一年级", Get(Rows(ajax)[0], "gradName"));
            var pageMethod = HelloAjaxNet.BindData("李", 1, 10);
            Assert.Equal(1, pageMethod.total);
            Assert.Equal("李四", Get(Rows(pageMethod)[0], "name"));
        }

        [Fact]
        public void BindDataClampsThePageAndDefaultsToThreeRows()
        {
            for (int i = 1; i <= 5; i++) Add("s" + i);
            var first = page.BindData(null, 0, 0);
            Assert.Equal(5, first.total);
            Assert.Equal(new object[] { "s1", "s2", "s3" }, Rows(first).Select(r => Get(r, "name")));
            Assert.Equal(new object[] { "s4", "s5" }, Rows(page.BindData("", 9, 0)).Select(r => Get(r, "name")));
            Assert.Equal(new object[] { "s1", "s2" }, Rows(page.BindData("", -2, 2)).Select(r => Get(r, "name")));
        }

        [Fact]
        public void BindDataWithNoMatchHasNoRows()
        {
            Add("张三");
            var data = page.BindData("王", 1, 3);
            Assert.Null(data.rows);
            Assert.Equal(0, data.total);
        }

        [Fact]
        public void UpdateStuChangesAKnownStudentOnly()
        {
            var id = Add("张三");
            Assert.Equal("更新成功", page.updateStu(new StudentsInfo { stuNo = id, name = "张三丰", age = 20, GradId = 2, favors = "2" }));
            var stu = UserDal.GetUser(id.ToString());
            Assert.Equal(new object[] { "张三丰", 20, 2, "2" }, new object[] { stu.name, stu.age, stu.GradId, stu.favors });
            Assert.Equal("数据未找到", page.updateStu(new StudentsInfo { stuNo = id + 1, name = "x" }));
        }

        [Fact]
        public void DelStuRemovesTheStudentOnBothPages()
        {
            var a = Add("张三"); var b = Add("李四");
            Assert.Equal("ok", page.delStu(a));
            Assert.Equal("ok", new HelloAjaxNet().delStu(b));
            Assert.Equal(0, page.BindData("", 1, 3).total);
        }

        [Fact]
        public void GetGradListsTheGrades()
        {
            Assert.Equal(new[] { "一年级", "二年级", "三年级" }, new HelloAjaxNet().getGrad().Select(g => g.gradName));
        }

        [Fact]
        public void GetControlHtmRendersAllStudentsAsATable()
        {
            Add("张三"); Add("李四");
            var html = new HelloAjaxNet().getControlHtm();
            Assert.Contains("<table", html);
            Assert.Contains("张三", html);
            Assert.Contains("李四", html);
        }

        [Fact]
        public void FavorsValueChecksTheStoredIds()
        {
            var stu = UserDal.GetUser(Add("张三", "1,3").ToString());
            Assert.Equal(new bool?[] { true, null, true }, stu.favorsValue.Select(f => f.Checked));
            Assert.All(UserDal.GetUser(Add("李四").ToString()).favorsValue, f => Assert.Null(f.Checked));
        }

        [Fact]
        public void GradNameComesFromTheGrade()
        {
            var id = Add("张三", gradId: 3);
            Assert.Equal("三年级", new MyDb().Students.Include(s => s.grad).Single(s => s.stuNo == id).gradName);
            Assert.Null(UserDal.GetUser(Add("李四", gradId: null).ToString()).gradName);
        }

        [Fact]
        public void LoginAndGetUser()
        {
            var id = Add("张三");
            Assert.True(id > 0);
            Assert.Equal(-1, UserDal.Login("张三", "wrong"));
            Assert.Equal("张三", UserDal.GetUser(id.ToString()).name);
            Assert.Equal("没有找到用户", Assert.Throws<Exception>(() => UserDal.GetUser((id + 1).ToString())).Message);
        }
    }
}
