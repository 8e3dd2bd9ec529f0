/*
 * Wraps System.Data.SQLite access in static methods that each build a connection from a database
 * file name, run their statement and close again, so no connection or transaction is shared
 * between calls. One group creates fixed tables (Dp_Info, goods, Mail_Info) with plain CREATE
 * TABLE, which errors when the table already exists. Another runs caller-built SQL text as a
 * non-query, a query into a DataTable, a parameterised command or a transactional batch.
 * BuQi_SqliteZiduan_new reads the column list through QueryData and, when a column is missing,
 * adds it through Add_ziduan, which goes through CUDData. Error handling differs by method: some
 * swallow failures and return false or an empty table, others rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;

namespace page
{
    public class SQLiteHelper
    {
        public static void CreateDp_Table(string Db_Name)
        {
            // The connection string is only the given file name; SQLite creates the file on Open
            // if it does not exist yet.
            SQLiteConnection conn = new SQLiteConnection("data source=" + Db_Name);
            try
            {
                conn.Open();

                //创建表
                StringBuilder strSql = new StringBuilder();
                strSql.Append("CREATE TABLE Dp_Info");
                strSql.Append("(id INTEGER PRIMARY KEY AUTOINCREMENT,");
                strSql.Append("Dp_id NVARCHAR(500),");
                strSql.Append("Dp_no NVARCHAR(500),");
                // ShouQuan_state gets the text '0' when an insert leaves it out; other columns
                // without a default get NULL.
                strSql.Append("ShouQuan_state NVARCHAR(10) default('0'),");
                strSql.Append("access_token NVARCHAR(500),");
                strSql.Append("code NVARCHAR(500),");
                strSql.Append("expire NVARCHAR(500),");
                strSql.Append("refresh_token NVARCHAR(500),");
                strSql.Append("ShouQuanGuoqi_time NVARCHAR(500),");
                strSql.Append("save_time NVARCHAR(500),");
                strSql.Append("phone NVARCHAR(500),");
                strSql.Append("cookie NVARCHAR(500)");
                strSql.Append(")");
                SQLiteCommand cmd = new SQLiteCommand(strSql.ToString(), conn);
                // A second call on the same database fails because Dp_Info already exists; that
                // error, like any other here, is swallowed by the catch below.
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            catch (Exception)
            {
                conn.Close();
                conn.Dispose();
            }
        }
        public static void CreateTable()
        {
            // Targets the file named by the private dataBaseName field rather than a parameter.
            SQLiteConnection conn = new SQLiteConnection("data source=" + dataBaseName);
            try
            {
                conn.Open();
            

                //创建表
                StringBuilder strSql = new StringBuilder();
                strSql.Append("CREATE TABLE goods");
                strSql.Append("(id INTEGER PRIMARY KEY AUTOINCREMENT,");
                strSql.Append("goods_id NVARCHAR(500),");
                strSql.Append("goods_no NVARCHAR(500),");
                // issue_state and issue_result default to the text '0'. Every column but id is
                // declared NVARCHAR or TEXT, which SQLite gives text affinity, so prices and
                // counts are stored and read back as strings.
                strSql.Append("issue_state NVARCHAR(10) default('0'),");
                strSql.Append("issue_result NVARCHAR(500) default('0'),");
                strSql.Append("goods_titile NVARCHAR(200),");
                strSql.Append("goods_tellof TEXT,");
                strSql.Append("goods_h_no NVARCHAR(500),");
                strSql.Append("goods_price NVARCHAR(500),");
                strSql.Append("goods_old_price NVARCHAR(500),");
                strSql.Append("goods_colour TEXT,");
                strSql.Append("goods_size TEXT,");
                strSql.Append("goods_sku TEXT,");
                strSql.Append("goods_property NVARCHAR(500),");
                strSql.Append("goods_master_map TEXT,");
                strSql.Append("goods_sku_map TEXT,");
                strSql.Append("goods_Mmaptype NVARCHAR(500),");
                strSql.Append("goods_detailed_map TEXT,");
                strSql.Append("goods_recommended_map TEXT,");
                strSql.Append("goods_dress_map TEXT,");
                strSql.Append("goods_total_map TEXT,");
                strSql.Append("goods_xijie_map TEXT,");
                strSql.Append("goods_chima_map TEXT,");
                strSql.Append("goods_chima_shuoming NVARCHAR(300),");
                strSql.Append("goods_chima_biao TEXT,");
                strSql.Append("goods_shichang_price NVARCHAR(500),");
                strSql.Append("goods_fenlei_id NVARCHAR(200),");
                strSql.Append("goods_fenlei_name NVARCHAR(200),");
                strSql.Append("dianpu_fenlei_id TEXT,");
                strSql.Append("old_goods_url TEXT,");
                strSql.Append("yunfei_moban_id NVARCHAR(500),");
                strSql.Append("yunfei_moban_name NVARCHAR(200),");
                strSql.Append("zhekou_type NVARCHAR(500),");
                strSql.Append("zhekou_xinxi NVARCHAR(200),");
                strSql.Append("guige_number NVARCHAR(500),");
                strSql.Append("guige1_id NVARCHAR(500),");
                strSql.Append("guige2_id NVARCHAR(500),");
                strSql.Append("guige3_id NVARCHAR(500),");
                strSql.Append("guige1 NVARCHAR(500),");
                strSql.Append("guige2 NVARCHAR(500),");
                strSql.Append("guige3 NVARCHAR(500),");
                strSql.Append("tuangou_renShu NVARCHAR(500),");
                strSql.Append("goods_type NVARCHAR(500),");
                strSql.Append("chushou_type NVARCHAR(500),");
                strSql.Append("dingshi_xiaoshou_time NVARCHAR(500),");
                strSql.Append("fahuo_time NVARCHAR(500),");
                strSql.Append("qitian_tuihuo NVARCHAR(500),");
                strSql.Append("jiayi_peishi NVARCHAR(500),");
                strSql.Append("pinpai_id NVARCHAR(500),");
                strSql.Append("yanchi_fahuo NVARCHAR(500),");
                strSql.Append("yanchi_fahuo_time NVARCHAR(500),");
                strSql.Append("jiankucun_type NVARCHAR(500),");
                strSql.Append("qujianjia_type NVARCHAR(500),");
                strSql.Append("data_type NVARCHAR(500),");
                strSql.Append("total_kucun NVARCHAR(500),");
                strSql.Append("save_time NVARCHAR(500),");
                strSql.Append("fu_title NVARCHAR(500),");
                strSql.Append("is_erShou NVARCHAR(100),");
                strSql.Append("zhuaQu_state NVARCHAR(100)");
                strSql.Append(")");
                SQLiteCommand cmd = new SQLiteCommand(strSql.ToString(), conn);
                cmd.ExecuteNonQuery();
                conn.Close();
                cmd.Dispose();
            }
            catch (Exception)
            {
                // Unlike CreateDp_Table, any error, including an existing goods table, propagates
                // to the caller.
                throw;
            }
            
        }
        public static void CreateTable(string db_name)
        {
            // Same goods schema as the parameterless CreateTable but on the given file; a schema
            // change has to be made in both column lists.
            SQLiteConnection conn = new SQLiteConnection("data source=" + db_name);
            try
            {
                conn.Open();


                //创建表
                StringBuilder strSql = new StringBuilder();
                strSql.Append("CREATE TABLE goods");
                strSql.Append("(id INTEGER PRIMARY KEY AUTOINCREMENT,");
                strSql.Append("goods_id NVARCHAR(500),");
                strSql.Append("goods_no NVARCHAR(500),");
                strSql.Append("issue_state NVARCHAR(10) default('0'),");
                strSql.Append("issue_result NVARCHAR(500) default('0'),");
                strSql.Append("goods_titile NVARCHAR(200),");
                strSql.Append("goods_tellof TEXT,");
                strSql.Append("goods_h_no NVARCHAR(500),");
                strSql.Append("goods_price NVARCHAR(500),");
                strSql.Append("goods_old_price NVARCHAR(500),");
                strSql.Append("goods_colour TEXT,");
                strSql.Append("goods_size TEXT,");
                strSql.Append("goods_sku TEXT,");
                strSql.Append("goods_property NVARCHAR(500),");
                strSql.Append("goods_master_map TEXT,");
                strSql.Append("goods_sku_map TEXT,");
                strSql.Append("goods_Mmaptype NVARCHAR(500),");
                strSql.Append("goods_detailed_map TEXT,");
                strSql.Append("goods_recommended_map TEXT,");
                strSql.Append("goods_dress_map TEXT,");
                strSql.Append("goods_total_map TEXT,");
                strSql.Append("goods_xijie_map TEXT,");
                strSql.Append("goods_chima_map TEXT,");
                strSql.Append("goods_chima_shuoming NVARCHAR(300),");
                strSql.Append("goods_chima_biao TEXT,");
                strSql.Append("goods_shichang_price NVARCHAR(500),");
                strSql.Append("goods_fenlei_id NVARCHAR(200),");
                strSql.Append("goods_fenlei_name NVARCHAR(200),");
                strSql.Append("dianpu_fenlei_id TEXT,");
                strSql.Append("old_goods_url TEXT,");
                strSql.Append("yunfei_moban_id NVARCHAR(500),");
                strSql.Append("yunfei_moban_name NVARCHAR(200),");
                strSql.Append("zhekou_type NVARCHAR(500),");
                strSql.Append("zhekou_xinxi NVARCHAR(200),");
                strSql.Append("guige_number NVARCHAR(500),");
                strSql.Append("guige1_id NVARCHAR(500),");
                strSql.Append("guige2_id NVARCHAR(500),");
                strSql.Append("guige3_id NVARCHAR(500),");
                strSql.Append("guige1 NVARCHAR(500),");
                strSql.Append("guige2 NVARCHAR(500),");
                strSql.Append("guige3 NVARCHAR(500),");
                strSql.Append("tuangou_renShu NVARCHAR(500),");
                strSql.Append("goods_type NVARCHAR(500),");
                strSql.Append("chushou_type NVARCHAR(500),");
                strSql.Append("dingshi_xiaoshou_time NVARCHAR(500),");
                strSql.Append("fahuo_time NVARCHAR(500),");
                strSql.Append("qitian_tuihuo NVARCHAR(500),");
                strSql.Append("jiayi_peishi NVARCHAR(500),");
                strSql.Append("pinpai_id NVARCHAR(500),");
                strSql.Append("yanchi_fahuo NVARCHAR(500),");
                strSql.Append("yanchi_fahuo_time NVARCHAR(500),");
                strSql.Append("jiankucun_type NVARCHAR(500),");
                strSql.Append("qujianjia_type NVARCHAR(500),");
                strSql.Append("data_type NVARCHAR(500),");
                strSql.Append("total_kucun NVARCHAR(500),");
                strSql.Append("save_time NVARCHAR(500),");
                strSql.Append("fu_title NVARCHAR(500),");
                strSql.Append("is_erShou NVARCHAR(100),");
                strSql.Append("zhuaQu_state NVARCHAR(100)");
                strSql.Append(")");
                SQLiteCommand cmd = new SQLiteCommand(strSql.ToString(), conn);
                cmd.ExecuteNonQuery();
                conn.Close();
                cmd.Dispose();
            }
            catch (Exception)
            {
                throw;
            }

        }

        public static void CreateMail_Table(string Db_Name)
        {
            SQLiteConnection conn = new SQLiteConnection("data source=" + Db_Name);
            try
            {
                conn.Open();
      

                //创建表
                StringBuilder strSql = new StringBuilder();
                strSql.Append("CREATE TABLE Mail_Info");
                strSql.Append("(id INTEGER PRIMARY KEY AUTOINCREMENT,");
                strSql.Append("title NVARCHAR(500),");
                strSql.Append("xuhao NVARCHAR(500),");
                strSql.Append("save_time NVARCHAR(500),");
                strSql.Append("state NVARCHAR(500)");
                strSql.Append(")");
                SQLiteCommand cmd = new SQLiteCommand(strSql.ToString(), conn);
                cmd.ExecuteNonQuery();
                conn.Close();
                cmd.Dispose();
            }
            catch (Exception)
            {
                // Rethrows like CreateTable, so running this on a database that already has
                // Mail_Info raises an SQLiteException.
                throw;
            }
        }

        public static bool CUDData(string sql, string database_Name)
        {
            bool value = false;
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + database_Name);

            try
            {

                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(sql, conn);
                // ExecuteNonQuery returns the affected row count, so true means at least one row
                // changed. An UPDATE matching no rows and a thrown error both give false.
                int cmd_value = cmd.ExecuteNonQuery();
                if (cmd_value > 0)
                {
                    value = true;

                }

                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            catch (Exception)
            {
                conn.Close();

                conn.Dispose();

            }
            return value;
        }

        public static bool QueryTran(List<string> queryList, string database_Name)
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + database_Name);
            SQLiteCommand cmd = conn.CreateCommand();
            conn.Open();
            // Every statement runs on one command inside this transaction, so either all of them
            // commit or, at the first exception, all are rolled back. An empty list commits
            // nothing and returns true.
            System.Data.SQLite.SQLiteTransaction tran = conn.BeginTransaction();
            bool flag = false;
            try
            {
                foreach (string str in queryList)
                {
                    cmd.CommandText = str;
                    cmd.ExecuteNonQuery();
                }
                tran.Commit();
                flag = true;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                flag = false;
                // Because the exception is rethrown after rollback, the method either returns true
                // or throws; it never returns false.
                throw ex;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }
            return flag;
        }

        public static int ExecuteSql(string SQLString, List<SQLiteParameter> para, string database_name)
        {
            string connectionString = "Data Source=" + database_name;
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(SQLString, connection))
                {
                    try
                    {
                        connection.Open();
                        foreach (SQLiteParameter var in para)
                        {
                            cmd.Parameters.Add(var);
                        }
                        int rows = 0;
                        // The match is case-sensitive on lowercase 'insert' anywhere in the text.
                        // Such statements run through ExecuteScalar, which returns the first
                        // column of the first result row. For example, 'insert into
                        // goods(goods_id) values(@id); select last_insert_rowid()' yields the new
                        // id. An insert with no trailing SELECT gives null, which Convert.ToInt32
                        // turns into 0. Any other statement returns the affected row count.
                        if (SQLString.IndexOf("insert") != -1)
                            rows = Convert.ToInt32(cmd.ExecuteScalar());
                        else
                            rows = cmd.ExecuteNonQuery();
                        connection.Close();
                        connection.Dispose();
                        return rows;
                    }
                    catch (System.Data.SQLite.SQLiteException E)
                    {
                        // Only SQLiteException is caught and rethrown after closing; the using
                        // blocks dispose the command and the connection on every path.
                        connection.Close();
                        throw E;
                    }
                }
            }
        }
        public static DataTable QueryData(string sql, string database_Name)
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + database_Name);
            DataTable da = new DataTable();
            try
            {
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(sql, conn);
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                // Fill loads every result row into memory. On any failure the exception is
                // swallowed and the DataTable is returned as it stands, so callers cannot tell an
                // error from an empty result.
                adapter.Fill(da);
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            catch (Exception)
            {
                conn.Close();

                conn.Dispose(); 

            }
            return da;
        }


        /// <summary>
        /// 给表增加字段
        /// </summary>
        public static void BuQi_SqliteZiduan_new(string database_Name, string table_name, string add_ziduan)
        {

            try
            {
                List<string> list_ziduan = new List<string>();
                //查询获得所有字段名字
                string sql = "PRAGMA table_info(\"" + (table_name ?? "").Replace("\"", "\"\"") + "\")";
                DataTable dttable = SQLiteHelper.QueryData(sql, database_Name);
                // A missing table yields zero rows, so a column is only ever added to a table that
                // already exists.
                if (dttable.Rows.Count > 0)
                {
                    for (int i = 0; i < dttable.Rows.Count; i++)
                    {
                        list_ziduan.Add(dttable.Rows[i]["name"].ToString());
                    }

                    // Contains is case-sensitive while SQLite column names are not, so a name
                    // differing only in letter case is passed on and the resulting ALTER error is
                    // absorbed by CUDData.
                    if (!list_ziduan.Contains(add_ziduan))
                    {
                        SQLiteHelper.Add_ziduan(table_name, add_ziduan, database_Name);
                    }
                }
            }
            catch (Exception)
            {

                
            }
        }




        public static void Add_ziduan(string table_name, string add_name, string db_name)
        {

            // Both names are double-quoted with embedded quotes doubled, so names with spaces or
            // keywords work. The new column is always NVARCHAR(500), with text affinity, and
            // existing rows hold NULL in it.
            string sql = "ALTER TABLE \"" + (table_name ?? "").Replace("\"", "\"\"") + "\"  ADD  \"" + (add_name ?? "").Replace("\"", "\"\"") + "\"  NVARCHAR(500)";

            // The boolean from CUDData is discarded, so a failed ALTER goes unnoticed by the
            // caller.
            SQLiteHelper.CUDData(sql, db_name);
        }




        public static bool QueryTran_new(List<string> queryList, string database_Name, ref List<int> listid)
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + database_Name);
            SQLiteCommand cmd = conn.CreateCommand();
            conn.Open();
            System.Data.SQLite.SQLiteTransaction tran = conn.BeginTransaction();
            bool flag = false;
            try
            {
                foreach (string str in queryList)
                {
                    cmd.CommandText = str;
                    // As in ExecuteSql, text containing lowercase 'insert' runs through
                    // ExecuteScalar and its result is appended to listid in statement order, 0
                    // when the insert returns no row. Other statements run as non-queries and add
                    // nothing.
                    if (str.IndexOf("insert") != -1)
                    {
                        int rowid = Convert.ToInt32(cmd.ExecuteScalar());
                        // listid is appended to, never cleared, and ids added before a failure
                        // stay in it even after the transaction is rolled back.
                        listid.Add(rowid);
                    }
                    else
                    {
                        cmd.ExecuteNonQuery();
                    }
                    
                    
                }
                tran.Commit();
                flag = true;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                flag = false;
                // As in QueryTran, the method either returns true or throws.
                throw ex;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }
            return flag;
        }
       

        



        /// <summary>
        /// Read only by the parameterless CreateTable.
        /// </summary>
        private static string dataBaseName = "goods.db";
        private static string dataName = "";

    }
}
