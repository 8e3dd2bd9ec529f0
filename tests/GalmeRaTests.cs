/*
 * xUnit tests for AppInfo saving and loading and for the SQLiteHelper table builders and query
 * helpers. Each test gets a fresh instance with its own temp folder and test.db, which Dispose
 * deletes. Filled and AssertSame build and compare a fully set AppInfo, Columns reads a table's
 * schema, and InNewCurrentDirectory runs code with the process working directory moved. Keeping
 * all tests in one class matters because xUnit runs a class's tests one after another, so the
 * shared working-directory change never overlaps another test here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using page;
using Xunit;

namespace GalmeRa.Tests
{
    /// <summary>
    /// one class, as Save(), Load() and CreateTable() use the current directory
    /// </summary>
    public class GalmeRaTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives every test instance its own folder, so databases and saved files
        /// never leak between tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "galmera-" + Guid.NewGuid().ToString("N"));
        private readonly string db;

        public GalmeRaTests()
        {
            Directory.CreateDirectory(folder);
            db = Path.Combine(folder, "test.db");
        }

        public void Dispose()
        {
            // The recursive delete also removes the cwd subfolder and any files the tests wrote.
            Directory.Delete(folder, true);
        }

        private static AppInfo Filled(string user)
        {
            AppInfo info = new AppInfo();
            info.last_username = user;
            info.BindLoginName = "login";
            info.BindLonginPwd = "pwd";
            info.dic1["shop"] = "店铺";
            info.dic_jubing["main"] = new IntPtr(123456789);
            info.dic_login["b"] = "2";
            info.dic_login["a"] = "1";
            return info;
        }

        private static void AssertSame(AppInfo expected, AppInfo actual)
        {
            Assert.Equal(expected.last_username, actual.last_username);
            Assert.Equal(expected.BindLoginName, actual.BindLoginName);
            Assert.Equal(expected.BindLonginPwd, actual.BindLonginPwd);
            Assert.Equal(expected.dic1, actual.dic1);
            Assert.Equal(expected.dic_jubing, actual.dic_jubing);
            // ToList makes this comparison depend on enumeration order, so the b-then-a insertion
            // order from Filled must survive a save and load round trip.
            Assert.Equal(expected.dic_login.ToList(), actual.dic_login.ToList());
        }

        private static List<string> Columns(string table, string database)
        {
            return SQLiteHelper.QueryData("PRAGMA table_info(" + table + ")", database).Rows.Cast<DataRow>().Select(r => r["name"].ToString()).ToList();
        }

        private static int Count(string table, string database)
        {
            // The single count(*) cell comes back as an object and is converted for integer
            // assertions.
            return Convert.ToInt32(SQLiteHelper.QueryData("select count(*) from " + table, database).Rows[0][0]);
        }

        /// <summary>
        /// The finally block restores the old working directory even when the action's assertions
        /// throw, so later tests are unaffected; the returned path lets callers inspect files
        /// written there.
        /// </summary>
        private string InNewCurrentDirectory(Action action)
        {
            string cwd = Path.Combine(folder, "cwd");
            Directory.CreateDirectory(cwd);
            string before = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(cwd);
            try
            {
                action();
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
            }
            return cwd;
        }

        [Fact]
        public void SaveAndLoadInTheCurrentDirectory()
        {
            AppInfo info = Filled("user1");
            string cwd = InNewCurrentDirectory(() =>
            {
                // Before any Save, Load in an empty directory must equal a freshly constructed
                // AppInfo.
                AssertSame(new AppInfo(), AppInfo.Load());
                info.Save();
                AssertSame(info, AppInfo.Load());
            });
            // The parameterless Save must have written AppInfo.ast into the working directory that
            // was current at the time.
            Assert.True(File.Exists(cwd + "\\AppInfo.ast"));
        }

        [Fact]
        public void SaveAndLoadInANamedFile()
        {
            string file = Path.Combine(folder, "named.ast");
            Filled("first").Save(file);
            AppInfo info = Filled("second");
            // Saving twice to one file must leave only the second object, which Load then returns.
            info.Save(file);
            AssertSame(info, AppInfo.Load(file));

            // Both a missing file and a file whose content is not an AppInfo must load as default
            // values rather than throw.
            AssertSame(new AppInfo(), AppInfo.Load(Path.Combine(folder, "missing.ast")));
            string other = Path.Combine(folder, "other.ast");
            File.WriteAllText(other, "<not an AppInfo/>");
            AssertSame(new AppInfo(), AppInfo.Load(other));
        }

        [Fact]
        public void CreateDp_Table()
        {
            SQLiteHelper.CreateDp_Table(db);
            // A second call must not throw, unlike CreateTable below.
            SQLiteHelper.CreateDp_Table(db);

            Assert.Equal(new[] { "id", "Dp_id", "Dp_no", "ShouQuan_state", "access_token", "code", "expire", "refresh_token", "ShouQuanGuoqi_time", "save_time", "phone", "cookie" }, Columns("Dp_Info", db));
            Assert.True(SQLiteHelper.CUDData("insert into Dp_Info(Dp_id) values('d1')", db));
            // Dp_id alone was inserted, so the "0" read back comes from the column's default.
            Assert.Equal("0", SQLiteHelper.QueryData("select ShouQuan_state from Dp_Info", db).Rows[0][0]);
        }

        [Fact]
        public void CreateTable()
        {
            SQLiteHelper.CreateTable(db);
            List<string> columns = Columns("goods", db);
            // Besides the count of 59, only the first five names and the last one are checked.
            Assert.Equal(59, columns.Count);
            Assert.Equal(new[] { "id", "goods_id", "goods_no", "issue_state", "issue_result" }, columns.Take(5));
            Assert.Equal("zhuaQu_state", columns.Last());
            Assert.True(SQLiteHelper.CUDData("insert into goods(goods_id) values('g1')", db));
            DataRow row = SQLiteHelper.QueryData("select issue_state, issue_result from goods", db).Rows[0];
            Assert.Equal("0", row["issue_state"]);
            Assert.Equal("0", row["issue_result"]);

            // Repeating CreateTable on a database that already has goods throws, which is why
            // Program checks sqlite_master first.
            Assert.Throws<SQLiteException>(() => SQLiteHelper.CreateTable(db));

            // Without a path, CreateTable writes goods.db in the working directory, and its schema
            // must match the one built above.
            string cwd = InNewCurrentDirectory(() => SQLiteHelper.CreateTable());
            Assert.Equal(columns, Columns("goods", Path.Combine(cwd, "goods.db")));
        }

        [Fact]
        public void CreateMail_Table()
        {
            SQLiteHelper.CreateMail_Table(db);
            Assert.Equal(new[] { "id", "title", "xuhao", "save_time", "state" }, Columns("Mail_Info", db));
        }

        [Fact]
        public void CUDData()
        {
            SQLiteHelper.CreateMail_Table(db);
            Assert.True(SQLiteHelper.CUDData("insert into Mail_Info(title) values('a')", db));
            Assert.True(SQLiteHelper.CUDData("update Mail_Info set state='1' where title='a'", db));
            // CUDData reports false when no row is affected, as for this update and the repeated
            // delete.
            Assert.False(SQLiteHelper.CUDData("update Mail_Info set state='1' where title='none'", db));
            Assert.True(SQLiteHelper.CUDData("delete from Mail_Info where title='a'", db));
            Assert.False(SQLiteHelper.CUDData("delete from Mail_Info where title='a'", db));
            // A statement against a missing table also yields false rather than an exception.
            Assert.False(SQLiteHelper.CUDData("insert into no_table values(1)", db));
        }

        [Fact]
        public void QueryData()
        {
            SQLiteHelper.CreateMail_Table(db);
            SQLiteHelper.CUDData("insert into Mail_Info(title, xuhao) values('a', '1')", db);
            SQLiteHelper.CUDData("insert into Mail_Info(title, xuhao) values('b', '2')", db);

            DataTable table = SQLiteHelper.QueryData("select title, xuhao from Mail_Info order by id", db);
            Assert.Equal(new[] { "title", "xuhao" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "a", "b" }, table.Rows.Cast<DataRow>().Select(r => r["title"]));

            // A failing query returns an empty table with no columns instead of throwing.
            DataTable bad = SQLiteHelper.QueryData("select * from no_table", db);
            Assert.Empty(bad.Rows);
            Assert.Empty(bad.Columns);
        }

        [Fact]
        public void ExecuteSql()
        {
            SQLiteHelper.CreateMail_Table(db);
            string insert = "insert into Mail_Info(title) values(@title);select last_insert_rowid()";
            // In a fresh table the two inserts return ids 1 and 2 through last_insert_rowid.
            Assert.Equal(1, SQLiteHelper.ExecuteSql(insert, new List<SQLiteParameter> { new SQLiteParameter("@title", "a") }, db));
            Assert.Equal(2, SQLiteHelper.ExecuteSql(insert, new List<SQLiteParameter> { new SQLiteParameter("@title", "b") }, db));
            // Without a trailing select, the result is the affected-row count, here both rows.
            Assert.Equal(2, SQLiteHelper.ExecuteSql("update Mail_Info set state=@state", new List<SQLiteParameter> { new SQLiteParameter("@state", "1") }, db));
            Assert.Equal("b", SQLiteHelper.QueryData("select title from Mail_Info where id=2", db).Rows[0][0]);

            // Unlike CUDData, ExecuteSql lets the SQLiteException propagate.
            Assert.Throws<SQLiteException>(() => SQLiteHelper.ExecuteSql("update no_table set a=1", new List<SQLiteParameter>(), db));
        }

        [Fact]
        public void QueryTran()
        {
            SQLiteHelper.CreateMail_Table(db);
            Assert.True(SQLiteHelper.QueryTran(new List<string> { "insert into Mail_Info(title) values('a')", "insert into Mail_Info(title) values('b')" }, db));
            Assert.Equal(2, Count("Mail_Info", db));

            // The second statement fails, so the whole batch must roll back: the insert of c is
            // undone and the count stays 2.
            Assert.ThrowsAny<Exception>(() => SQLiteHelper.QueryTran(new List<string> { "insert into Mail_Info(title) values('c')", "insert into no_table values(1)" }, db));
            Assert.Equal(2, Count("Mail_Info", db));
        }

        [Fact]
        public void QueryTran_new()
        {
            SQLiteHelper.CreateMail_Table(db);
            List<int> ids = new List<int>();
            // Only statements ending in select last_insert_rowid() add to ids, so the middle
            // update adds nothing and the list ends as 1, 2.
            Assert.True(SQLiteHelper.QueryTran_new(new List<string>
            {
                "insert into Mail_Info(title) values('a');select last_insert_rowid()",
                "update Mail_Info set state='1'",
                "insert into Mail_Info(title) values('b');select last_insert_rowid()"
            }, db, ref ids));
            Assert.Equal(new[] { 1, 2 }, ids);
            // The update ran after the first insert, so row 1 must carry state 1.
            Assert.Equal("1", SQLiteHelper.QueryData("select state from Mail_Info where id=1", db).Rows[0][0]);

            List<int> failed = new List<int>();
            Assert.ThrowsAny<Exception>(() => SQLiteHelper.QueryTran_new(new List<string> { "insert into Mail_Info(title) values('c');select last_insert_rowid()", "insert into no_table values(1)" }, db, ref failed));
            // As with QueryTran, the failure rolls back the insert of c.
            Assert.Equal(2, Count("Mail_Info", db));
        }

        [Fact]
        public void BuQi_SqliteZiduan_new()
        {
            SQLiteHelper.CreateMail_Table(db);
            SQLiteHelper.BuQi_SqliteZiduan_new(db, "Mail_Info", "remark");
            // The second call finds remark already present and must not add it twice.
            SQLiteHelper.BuQi_SqliteZiduan_new(db, "Mail_Info", "remark");
            Assert.Equal(new[] { "id", "title", "xuhao", "save_time", "state", "remark" }, Columns("Mail_Info", db));

            // For a missing table the call neither throws nor creates the table.
            SQLiteHelper.BuQi_SqliteZiduan_new(db, "no_table", "remark");
            Assert.Empty(Columns("no_table", db));
        }
    }
}
