/*
 * Static helpers for OleDb commands. Each call opens its own connection from the shared
 * connectionString, runs one command and disposes both, so connectionString must be set before the
 * first call.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace Maticsoft.DBUtility
{
    /// <summary>
    /// OleDb数据访问类（Access 本地存储，仅 Windows 有 Access 数据库引擎）
    /// </summary>
    public abstract class DbHelperOleDb
    {
        public static string connectionString = "";

        public static bool Exists(string strSql, params OleDbParameter[] cmdParms)
        {
            object obj = GetSingle(strSql, cmdParms);
            // True only for a non-null scalar that converts to a non-zero number; Convert.ToInt64
            // throws if the value is not numeric.
            return obj != null && Convert.ToInt64(obj) != 0;
        }

        public static int ExecuteSql(string SQLString, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            using (OleDbCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public static object GetSingle(string SQLString, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            using (OleDbCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                object obj = cmd.ExecuteScalar();
                return (obj == null || obj == DBNull.Value) ? null : obj;
            }
        }

        private static OleDbCommand PrepareCommand(OleDbConnection connection, string cmdText, OleDbParameter[] cmdParms)
        {
            connection.Open();
            OleDbCommand cmd = new OleDbCommand(cmdText, connection);
            // OleDb binds parameters by position, so cmdParms must follow the order of the
            // placeholders in the SQL.
            foreach (OleDbParameter parm in cmdParms)
            {
                cmd.Parameters.Add(parm);
            }
            return cmd;
        }
    }
}
