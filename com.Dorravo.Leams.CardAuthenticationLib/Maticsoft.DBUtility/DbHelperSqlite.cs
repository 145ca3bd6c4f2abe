/*
 * Uses the same per-call connection pattern as the OleDb helper, over SQLite through the shared
 * static connectionString. It adds Query, which returns a whole result set as a DataSet.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace Maticsoft.DBUtility
{
    /// <summary>
    /// SQLite数据访问类（本地存储 SoftLite.db）
    /// </summary>
    public abstract class DbHelperSqlite
    {
        public static string connectionString = "";

        public static bool Exists(string strSql, params SQLiteParameter[] cmdParms)
        {
            object obj = GetSingle(strSql, cmdParms);
            return obj != null && Convert.ToInt64(obj) != 0;
        }

        public static int ExecuteSql(string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public static object GetSingle(string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                object obj = cmd.ExecuteScalar();
                // DBNull is mapped to null, so Exists and other callers need only one null check.
                return (obj == null || obj == DBNull.Value) ? null : obj;
            }
        }

        public static DataSet Query(string SQLString)
        {
            // Fill opens and closes the connection itself, and the filled DataSet stays usable
            // after the connection is disposed; this SQL takes no parameters.
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteDataAdapter da = new SQLiteDataAdapter(SQLString, connection))
            {
                DataSet ds = new DataSet();
                // Results are placed in a table named ds inside the returned DataSet.
                da.Fill(ds, "ds");
                return ds;
            }
        }

        private static SQLiteCommand PrepareCommand(SQLiteConnection connection, string cmdText, SQLiteParameter[] cmdParms)
        {
            // The connection is opened here, so the using blocks in the callers are what close it.
            connection.Open();
            SQLiteCommand cmd = new SQLiteCommand(cmdText, connection);
            foreach (SQLiteParameter parm in cmdParms)
            {
                cmd.Parameters.Add(parm);
            }
            return cmd;
        }
    }
}
