/*
 * Checks the arguments, stores the account as both the last user in the saved AppInfo settings and
 * GlobalParams.zh, then makes sure the database file has its Dp_Info and goods tables. Each
 * remaining argument is inserted as a goods title, with its new id printed, and finally all goods
 * rows are listed in id order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using GalmeRa;
using page;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // At least a database file, an account and one goods title are needed; with fewer
            // arguments only the usage line is printed.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: dotnet run --project example -- <database file> <account> <goods title>...");
                return;
            }
            string db_name = args[0];

            AppInfo appInfo = AppInfo.Load();
            // This shows the account from the earlier run, because it is read before being
            // replaced below.
            Console.WriteLine("last user: " + appInfo.last_username);
            GlobalParams.zh = args[1];
            appInfo.last_username = args[1];
            appInfo.Save();

            SQLiteHelper.CreateDp_Table(db_name);
            // The lookup in sqlite_master guards CreateTable, which the tests show throws
            // SQLiteException when goods already exists.
            DataTable dt_table = SQLiteHelper.QueryData("select name from sqlite_master where type='table' and name='goods'", db_name);
            if (dt_table.Rows.Count == 0)
            {
                SQLiteHelper.CreateTable(db_name);
            }

            for (int i = 2; i < args.Length; i++)
            {
                List<SQLiteParameter> para = new List<SQLiteParameter>();
                para.Add(new SQLiteParameter("@goods_titile", args[i]));
                // The trailing select last_insert_rowid() makes ExecuteSql return the new row's id
                // rather than an affected-row count.
                int id = SQLiteHelper.ExecuteSql("insert into goods(goods_titile) values(@goods_titile);select last_insert_rowid()", para, db_name);
                Console.WriteLine("new id: " + id);
            }

            DataTable dt_goods = SQLiteHelper.QueryData("select id, goods_titile from goods order by id", db_name);
            foreach (DataRow row in dt_goods.Rows)
            {
                Console.WriteLine(row["id"] + " " + row["goods_titile"]);
            }
        }
    }
}
