/*
 * Static front over DbHelperSQL for SQL Server work: plain or parameterised SQL, queries into
 * typed lists, stored procedures and caller-managed transactions. DataSetToIList turns results
 * into IList<T> by mapping FieldAttribute COLUMN properties to result columns by position.
 * Failures are caught and rethrown as ExceptionEx with a location string and the original message.
 * Methods without a connection argument either pass the work to DbHelperSQL or open their own
 * connection from DbConnectionString. The overloads that take a connection leave opening,
 * transactions and closing to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Data.SqlClient;
using Maticsoft.DBUtility;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB
{
    public class CommonDbHelper
    {
        /// <summary>
        /// Setting it also assigns DbHelperSQL.connectionString, so the wrapped helpers and the
        /// ExecuteProcedure methods here use the same database. Those ExecuteProcedure methods open
        /// their own SqlConnection from this value, so it must be set before any call.
        /// </summary>
        public static string DbConnectionString
        {
            get { return __dbConnectionString; }
            set { DbHelperSQL.connectionString = __dbConnectionString = value; }
        }
        private static string __dbConnectionString = "";

        /// <summary> 
        /// 执行Sql语句
        /// </summary>
        /// <param name="SQLString">指定的SQL语句</param>
        /// <returns>执行结果，受影响的行数</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static int ExecuteSql(string SQLString)
        {
            try
            {
                return DbHelperSQL.ExecuteSql(SQLString);
            }
            catch (System.Exception ex)
            {
                // Only ex.Message is kept; the original exception type and stack trace are not
                // carried into ExceptionEx.
                throw new ExceptionEx("CommonDbHelper.ExecuteSql", ex.Message);
            }
        }
        /// <summary> 
        /// 执行带参数的Sql语句
        /// </summary>
        /// <param name="SQLString">指定的SQL语句(带参数的语句)</param>
        /// <param name="cmdParms">指定的参数列表</param>
        /// <returns>执行结果，受影响的行数</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            try
            {
                return DbHelperSQL.ExecuteSql(SQLString, cmdParms);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.ExecuteSql", ex.Message);
            }
        }
        /// <summary> 执行带参数的Sql语句
        /// 
        /// 连接需另外管理
        /// </summary>
        /// <param name="connection">SqlCommon连接对象</param>
        /// <param name="SQLString">指定的SQL语句(带参数的语句)</param>
        /// <param name="cmdParms">指定的参数列表</param>
        /// <returns>执行结果，受影响的行数</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static int ExecuteSql(SqlConnection connection, string SQLString, params SqlParameter[] cmdParms)
        {
            // The using block disposes only the command; the connection stays under the caller's
            // control.
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    DbHelperSQL.PrepareCommand(cmd, connection, null, SQLString, cmdParms);
                    int rows = cmd.ExecuteNonQuery();
                    // Clearing detaches the SqlParameter objects from this command, since
                    // SqlClient lets a parameter belong to only one collection and callers may
                    // pass the same array again.
                    cmd.Parameters.Clear();
                    return rows;
                }
                catch (SqlException e)
                {
                    throw new ExceptionEx("CommonDbHelper.ExecuteSql", e.Message);
                }
            }
        }

        /// <summary>
        /// 查询指定SQL语句，放入IList
        /// </summary>
        /// <typeparam name="T">需查询的类</typeparam>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>返回IList对象</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static IList<T> Query<T>(string SQLString)
        {
            try
            {
                DataSet ds = DbHelperSQL.Query(SQLString);
                // A null return means the query yielded no result table, whereas a table with zero
                // rows gives an empty list.
                if (ds == null || ds.Tables.Count <= 0) return null;
                else
                    return DataSetToIList<T>(ds);
            }
            catch (ExceptionEx ex)
            {
                throw new ExceptionEx(ex.GetWhere(), ex.GetMessage());
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.Query<T>", ex.Message);
            }
        }

        /// <summary>
        /// 查询指定SQL语句，放入IList
        /// </summary>
        /// <typeparam name="T">需查询的类</typeparam>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">SQL参数列表</param>
        /// <returns>返回IList对象</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static IList<T> Query<T>(string SQLString, params SqlParameter[] cmdParms)
        {
            try
            {
                DataSet ds = DbHelperSQL.Query(SQLString, cmdParms);
                if (ds == null || ds.Tables.Count <= 0) return null;
                else return DataSetToIList<T>(ds);
            }
            catch (ExceptionEx ex)
            {
                throw new ExceptionEx(ex.GetWhere(), ex.GetMessage());
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.Query<T>", ex.Message);
            }
        }

        /// <summary>
        /// 查询指定SQL语句，放入IList
        /// 连接需另外管理
        /// </summary>
        /// <typeparam name="T">需查询的类</typeparam>
        /// <param name="connection">SqlCommon连接对象</param>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">SQL参数列表</param>
        /// <returns>返回IList对象</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static IList<T> Query<T>(SqlConnection connection, string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                DbHelperSQL.PrepareCommand(cmd, connection, null, SQLString, cmdParms);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    try
                    {
                        // Fill loads the results into a table named "ds". DataSetToIList reads
                        // only the first table, so the name has no effect on mapping.
                        da.Fill(ds, "ds");
                        cmd.Parameters.Clear();
                    }
                    catch (SqlException ex)
                    {
                        // Wrapped under the location "CommonDbHelper.Query", without the <T> that
                        // the other overloads use.
                        throw new ExceptionEx("CommonDbHelper.Query", ex.Message);
                    }

                    if (ds == null || ds.Tables.Count <= 0) return null;
                    else return DataSetToIList<T>(ds);
                }
            }
        }

        /// <summary> 
        /// 将DataSet转换为List 
        /// </summary> 
        /// <typeparam name="T">需转换的List中的元素</typeparam> 
        /// <param name="ds">DataSet</param> 
        /// <returns>List</returns> 
        /// <exception cref="ExceptionEx">转换执行异常</exception>
        private static IList<T> DataSetToIList<T>(DataSet ds)
        {
            try
            {
                // ExecuteProcedure<T> relies on this guard to return null when the procedure
                // produced no result table.
                if (ds.Tables.Count < 1) return null;
                DataTable dt = ds.Tables[0];
                IList<T> list = new List<T>();

                for (int n = 0; n < dt.Rows.Count; n++)
                {
                    // Activator needs a public parameterless constructor. The constructor's
                    // defaults stay in place for any column that is DBNull.
                    T _t = (T)System.Activator.CreateInstance(typeof(T));
                    foreach (PropertyInfo pi in _t.GetType().GetProperties())
                    {
                        object[] attributes = pi.GetCustomAttributes(false);
                        if (attributes != null && attributes.Length > 0)
                        {
                            FieldAttribute binding = (FieldAttribute)attributes[0];
                            // Example: a property with Ordinal 5 reads dt.Rows[n][4]; if that
                            // value is DBNull, the property keeps its constructor value.
                            if (binding.BindingType == FieldAttributeType.COLUMN &&
                                dt.Rows[n][binding.Ordinal - 1] != DBNull.Value)
                            {
                                // SetValue needs the cell's runtime type to match the property
                                // type, for example an int column for an int property; a mismatch
                                // throws and is wrapped below.
                                pi.SetValue(_t, dt.Rows[n][binding.Ordinal - 1], null);
                            }
                        }
                    }

                    list.Add(_t);
                }
                return list;
            }
            catch (System.Exception ex)
            {
                // Covers both cast failures in the attribute loop and type mismatches in SetValue.
                throw new ExceptionEx("CommonDbHelper.DataSetToIList", ex.Message);
            }
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="storedProcName">指定的存储过程</param>
        /// <param name="parameters">输入参数列表</param>
        /// <param name="rowsAffected">输出的操作影响行数</param>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static void ExecuteProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            try
            {
                // Opens a fresh connection from DbConnectionString for this call only. The using
                // block disposes it even when the command throws.
                using (SqlConnection connection = new SqlConnection(DbConnectionString))
                {
                    connection.Open();
                    SqlCommand cmd = DbHelperSQL.BuildQueryCommand(connection, storedProcName, parameters);
                    rowsAffected = cmd.ExecuteNonQuery();
                    connection.Close();
                }
            }
            catch (ExceptionEx ex)
            {
                throw new ExceptionEx(ex.GetWhere(), ex.GetMessage());
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.ExecuteProcedure", ex.Message);
            }
        }

        /// <summary>
        /// 执行存储过程，返回IList
        /// </summary>
        /// <typeparam name="T">返回的IList类</typeparam>
        /// <param name="storedProcName">指定的存储过程</param>
        /// <param name="parameters">输入参数列表</param>
        /// <returns>返回IList对象</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static IList<T> ExecuteProcedure<T>(string storedProcName, IDataParameter[] parameters)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(DbConnectionString))
                {
                    DataSet dataSet = new DataSet();
                    connection.Open();
                    // Fill on a connection that is already open leaves it open, so the explicit
                    // Close afterwards releases it before mapping.
                    SqlDataAdapter sqlDA = new SqlDataAdapter();
                    sqlDA.SelectCommand = DbHelperSQL.BuildQueryCommand(connection, storedProcName, parameters);
                    sqlDA.Fill(dataSet, "ds");
                    connection.Close();

                    // Mapping runs after the connection is closed because the DataSet is
                    // disconnected. A procedure that returns no result set gives null.
                    return DataSetToIList<T>(dataSet);
                }
            }
            catch (ExceptionEx ex)
            {
                throw new ExceptionEx(ex.GetWhere(), ex.GetMessage());
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.ExecuteProcedure<T>", ex.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="sqlList">多条SQL语句</param>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static int ExecuteSqlTran(List<String> sqlList)
        {
            try
            {
                // The helper's return value is passed through unchanged; only failures are
                // translated into ExceptionEx.
                return DbHelperSQL.ExecuteSqlTran(sqlList);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.ExecuteSqlTran", ex.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现多个数据库事务。
        /// </summary>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static void ExecuteSqlTran(System.Collections.Hashtable sqlList)
        {
            try
            {
                DbHelperSQL.ExecuteSqlTran(sqlList);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.ExecuteSqlTran", ex.Message);
            }
        }

        /// <summary>
        /// 打开或返回连接对象，C#语言
        /// </summary>
        /// <returns>Sql数据库连接</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static SqlConnection OpenConnection()
        {
            // Together with BeginTransaction, the transactional ExecuteSql, RunProcedure,
            // CommitTransaction or RollbackTransaction, and CloseConnection, this forms the
            // caller-managed sequence: open, begin, execute, commit or roll back, then close.
            try
            {
                return DbHelperSQL.OpenConnection();
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.OpenConnection", ex.Message);
            }
        }

        /// <summary>
        /// 启动一个数据库事务，C#语言
        /// </summary>
        /// <param name="connection">已连接的数据库对象</param>
        /// <returns>数据库事务</returns>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static SqlTransaction BeginTransaction(SqlConnection connection)
        {
            try
            {
                // Needs an open connection, such as one returned by OpenConnection.
                return DbHelperSQL.BeginTransaction(connection);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.BeginTransaction", ex.Message);
            }
        }

        /// <summary>
        /// 提交一个数据库的事务，C#语言
        /// </summary>
        /// <param name="transaction">待执行的数据库事务</param>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static void CommitTransaction(SqlTransaction transaction)
        {
            try
            {
                DbHelperSQL.CommitTransaction(transaction);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.CommitTransaction", ex.Message);
            }
        }

        /// <summary>
        /// 回滚一个数据库的事务的事务，C#语言
        /// </summary>
        /// <param name="transaction">待执行的数据库事务</param>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static void RollbackTransaction(SqlTransaction transaction)
        {
            try
            {
                DbHelperSQL.RollbackTransaction(transaction);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.RollbackTransaction", ex.Message);
            }
        }

        /// <summary>
        /// 使用事务、指定数据库连接，执行SQL，C#语言
        /// </summary>
        /// <param name="connection">已打开的数据库对象</param>
        /// <param name="transaction">事务</param>
        /// <param name="SQLString">待执行SQL</param>
        /// <param name="cmdParms">SQL参数列表</param>
        /// <returns></returns>
        public static int ExecuteSql(SqlConnection connection, SqlTransaction transaction, string SQLString, params SqlParameter[] cmdParms)
        {
            try
            {
               // Runs on the caller's connection within the given transaction, so commit or
               // rollback is left to the caller.
               return DbHelperSQL.ExecuteSql(connection, transaction, SQLString, cmdParms);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.ExecuteSql", ex.Message);
            }
        }

        /// <summary>
        /// 使用事务、指定数据库连接，执行存储过程，C#语言
        /// </summary>
        /// <param name="connection">已打开的数据库对象</param>
        /// <param name="transaction">事务</param>
        /// <param name="storedProcName">存储过程</param>
        /// <param name="parameters">存储过程参数列表</param>
        /// <param name="rowsAffected">输出的操作影响行数</param>
        /// <returns></returns>
        public static int RunProcedure(SqlConnection connection, SqlTransaction transaction, string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            try
            {
                // Returns the helper's own result, while rowsAffected carries the affected row
                // count; Accessor.ExecuteProcedure uses only the count.
                return DbHelperSQL.RunProcedure(connection, transaction, storedProcName, parameters, out rowsAffected);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.RunProcedure", ex.Message);
            }
        }

        /// <summary>
        /// 关闭指定数据库连接，C#语言
        /// </summary>
        /// <param name="connection">待关闭的连接</param>
        /// <exception cref="ExceptionEx">数据库执行异常</exception>
        public static void CloseConnection(SqlConnection connection)
        {
            try
            {
                // Translates failures only. Call it after CommitTransaction or RollbackTransaction
                // when the caller owns the connection.
                DbHelperSQL.CloseConnection(connection);
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonDbHelper.CloseConnection", ex.Message);
            }
        }
    }
}
