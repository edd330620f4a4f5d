/*
 * Exercises the student pages' data methods against a fresh SQLite file for each test. The
 * constructor rebuilds the database through TestDb, and Add inserts students through addStu, then
 * reads back their numbers by logging in. The assertions cover searching, paging, updating,
 * deleting and the derived student fields, and all tests share one database file, so they run one
 * at a time.
 */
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
            var db = Path.Combine(dir, "school.db");
            // Points |DataDirectory| in connection strings at the test folder holding school.db.
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            // Removing the old file leaves no rows from an earlier test; a missing file is not an
            // error.
            File.Delete(db);
            using (var c = new SQLiteConnection("data source=" + db))
            {
                c.Open();
                new SQLiteCommand(File.ReadAllText(Path.Combine(dir, "schema.sql")), c).ExecuteNonQuery();
            }
            // Any() forces a query, so EF reads its settings on this first call; had it found no
            // grades the flag would stay false and the query would run again.
            if (!efReady) efReady = new MyDb().grads.Any();
        }
    }

    public class DataTests
    {
        readonly HelloAjaxNetAngular1 page;

        public DataTests()
        {
            // xUnit builds a new instance per test, so each test starts from a fresh database.
            TestDb.Fresh();
            page = new HelloAjaxNetAngular1();
        }

        /// <summary>
        /// Returns the new student's number as Login gives it; gradId is 1 by default.
        /// </summary>
        int Add(string name, string favors = null, int? gradId = 1)
        {
            Assert.Equal("ok", page.addStu(new StudentsInfo { name = name, age = 18, loginName = name, loginPwd = "pw", favors = favors, GradId = gradId }));
            return UserDal.Login(name, "pw");
        }

        /// <summary>
        /// rows is read as a list of objects whose name property is fetched by reflection.
        /// </summary>
        static IEnumerable<object> Names(DataEntity data) => ((List<object>)data.rows).Select(r => r.GetType().GetProperty("name").GetValue(r));

        [Fact]
        public void BindDataSearchesStudentsOnBothPages()
        {
            Add("张三"); Add("李四"); Add("张五");
            var ajax = page.BindData("张", 1, 10);
            Assert.Equal(2, ajax.total);
            Assert.Equal(new[] { "张三", "张五" }, Names(ajax));
            Assert.Equal(new[] { "李四" }, Names(HelloAjaxNet.BindData("李", 1, 10)));
        }

        [Fact]
        public void BindDataClampsThePageDefaultsToThreeRowsAndMayFindNone()
        {
            for (int i = 1; i <= 5; i++) Add("s" + i);
            // Five rows at the three-row default make two pages: page 0 is expected to become page
            // 1, page 9 the last page, and page -2 with two rows page 1.
            var first = page.BindData(null, 0, 0);
            Assert.Equal(5, first.total);
            Assert.Equal(new[] { "s1", "s2", "s3" }, Names(first));
            Assert.Equal(new[] { "s4", "s5" }, Names(page.BindData("", 9, 0)));
            Assert.Equal(new[] { "s1", "s2" }, Names(page.BindData("", -2, 2)));
            var none = page.BindData("王", 1, 3);
            // No match is expected to give null rows, not an empty list.
            Assert.Null(none.rows);
            Assert.Equal(0, none.total);
        }

        [Fact]
        public void UpdateStuChangesAKnownStudentOnly()
        {
            var id = Add("张三");
            Assert.Equal("更新成功", page.updateStu(new StudentsInfo { stuNo = id, name = "张三丰", age = 20, GradId = 2, favors = "2" }));
            var stu = UserDal.GetUser(id.ToString());
            Assert.Equal(new object[] { "张三丰", 20, 2, "2" }, new object[] { stu.name, stu.age, stu.GradId, stu.favors });
            // id + 1 belongs to no student in the fresh database.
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
            Assert.Contains("<td>张三</td>", html);
            Assert.Contains("<td>李四</td>", html);
            Assert.DoesNotContain("<td>pw</td>", html);
        }

        [Fact]
        public void FavorsValueChecksTheStoredIds()
        {
            var stu = UserDal.GetUser(Add("张三", "1,3").ToString());
            // Stored ids "1,3" mark the first and third of three favors checked and leave the
            // second null.
            Assert.Equal(new bool?[] { true, null, true }, stu.favorsValue.Select(f => f.Checked));
            Assert.All(UserDal.GetUser(Add("李四").ToString()).favorsValue, f => Assert.Null(f.Checked));
        }

        [Fact]
        public void GradNameComesFromTheGrade()
        {
            var id = Add("张三", gradId: 3);
            // Include loads the grade that gradName is read from; a student without one has no
            // gradName.
            Assert.Equal("三年级", new MyDb().Students.Include(s => s.grad).Single(s => s.stuNo == id).gradName);
            Assert.Null(UserDal.GetUser(Add("李四", gradId: null).ToString()).gradName);
        }

        [Fact]
        public void LoginAndGetUser()
        {
            var id = Add("张三");
            Assert.Equal(-1, UserDal.Login("张三", "wrong"));
            Assert.Equal("张三", UserDal.GetUser(id.ToString()).name);
            // An unknown number makes GetUser throw a plain Exception.
            Assert.Equal("没有找到用户", Assert.Throws<Exception>(() => UserDal.GetUser((id + 1).ToString())).Message);
        }
    }
}
