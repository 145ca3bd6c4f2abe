/*
 * Static helpers for SQL Server access that all share the one static connection string, which must
 * be set before any call. Single-statement overloads funnel into the connection-and-transaction
 * ExecuteSql, which uses PrepareCommand to open the connection if needed, bind text and
 * transaction, and attach parameters through AddParameters. The ExecuteSqlTran overloads open one
 * connection, run every statement on one transaction, then commit, or roll back and rethrow on the
 * first failure. For stored procedures, BuildQueryCommand and RunProcedure work with the public
 * connection and transaction helpers, and the caller drives the order: OpenConnection,
 * BeginTransaction, RunProcedure or ExecuteSql, Commit or Rollback, CloseConnection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Maticsoft.DBUtility
{
    public enum EffentNextType
    { 
        /// <summary>
        /// 对系统无任何影响
        /// </summary>
        None,
        /// <summary>
        /// 只有当前执行的SQL语句为查询语句或存储过程的查询结果为True时才继续执行其它SQL语句
        /// </summary>
        WhenHaveContine,
        /// <summary>
        /// 只有当前执行的SQL语句为非查询语句或存储过程的查询结果为False时才继续执行其它SQL语句
        /// </summary>
        WhenNoHaveContine,
        /// <summary>
        /// 当执行此类SQL时(参数中带有它)需完成EffectRows级的操作，如SQL语句的影响记录数不为EffectRows时即
        /// 回滚事务；存储过程则需要判断ReturnValue属性，通过配置存储过程参数的IsReturnValue设为true属性来完成
        /// 判断 ，当ReturnValue=EffectRows时才继续执行其它SQL语句，否则即回滚事务。
        /// </summary>
        ExcuteEffectRows,
        /// <summary>
        /// 强制挂起事务，需用户干预
        /// </summary>
        SolicitationEvent
    }

    /// <summary>
    /// 数据访问抽象基础类（SQL Server），只含 CommonDbHelper 用到的成员
    /// </summary>
    public abstract class DbHelperSQL
    {
        // 数据库连接字符串，由 CommonDbHelper.DbConnectionString 设置
        public static string connectionString = "";

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString)
        {
            // A null params array reaches AddParameters as null, which returns early, so no
            // parameters are attached.
            return ExecuteSql(SQLString, null);
        }

        /// <summary>
        /// 执行带参数的SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            // The connection is created closed and opened by PrepareCommand; the using block
            // closes it after the row count is read.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                return ExecuteSql(connection, null, SQLString, cmdParms);
            }
        }

        /// <summary>
        /// 使用指定连接和事务执行带参数的SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(SqlConnection connection, SqlTransaction trans, string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, trans, SQLString, cmdParms);
                int rows = cmd.ExecuteNonQuery();
                // Detaching the parameters lets the caller reuse the same SqlParameter instances
                // on another command, since a SqlParameter can belong to only one parameter
                // collection at a time.
                cmd.Parameters.Clear();
                return rows;
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务，返回影响的记录数
        /// </summary>
        public static int ExecuteSqlTran(List<String> SQLStringList)
        {
            using (SqlConnection connection = OpenConnection())
            {
                SqlTransaction trans = connection.BeginTransaction();
                try
                {
                    int count = 0;
                    foreach (string strsql in SQLStringList)
                    {
                        // The call without parameters passes an empty array, not null, so
                        // AddParameters loops zero times; the counts add up, e.g. statements
                        // affecting 3 and 0 rows return 3.
                        count += ExecuteSql(connection, trans, strsql);
                    }
                    trans.Commit();
                    return count;
                }
                catch
                {
                    // Rolling back before rethrowing means none of the statements persist and the
                    // caller still sees the original exception.
                    trans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务（key为SQL语句，value为SqlParameter[]）
        /// </summary>
        public static void ExecuteSqlTran(Hashtable SQLStringList)
        {
            using (SqlConnection connection = OpenConnection())
            {
                SqlTransaction trans = connection.BeginTransaction();
                try
                {
                    // Hashtable enumeration does not follow insertion order, so statements run in
                    // no guaranteed order; each value must be a SqlParameter[] or null, and any
                    // other type throws InvalidCastException and triggers the rollback.
                    foreach (DictionaryEntry myDE in SQLStringList)
                    {
                        ExecuteSql(connection, trans, myDE.Key.ToString(), (SqlParameter[])myDE.Value);
                    }
                    trans.Commit();
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        public static DataSet Query(string SQLString)
        {
            return Query(SQLString, null);
        }

        /// <summary>
        /// 执行带参数的查询语句，返回DataSet
        /// </summary>
        public static DataSet Query(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, null, SQLString, cmdParms);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    // The results land in one table named "ds"; the connection was already opened
                    // by PrepareCommand, so it stays open until the using block disposes it.
                    da.Fill(ds, "ds");
                    cmd.Parameters.Clear();
                    return ds;
                }
            }
        }

        /// <summary>
        /// Every command built here is plain text; the connection is opened only when it is not
        /// already open, so a caller's open connection and transaction are reused.
        /// </summary>
        public static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, string cmdText, SqlParameter[] cmdParms)
        {
            if (conn.State != ConnectionState.Open)
                conn.Open();
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.Transaction = trans;
            cmd.CommandType = CommandType.Text;
            AddParameters(cmd, cmdParms);
        }

        /// <summary>
        /// 构建 SqlCommand 对象(用来返回一个结果集，而不是一个整数值)
        /// </summary>
        public static SqlCommand BuildQueryCommand(SqlConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            // The connection is not opened here, so it must already be open before the returned
            // command is executed.
            SqlCommand command = new SqlCommand(storedProcName, connection);
            command.CommandType = CommandType.StoredProcedure;
            AddParameters(command, parameters);
            return command;
        }

        // 未赋值的输入参数以 DBNull.Value 代替
        private static void AddParameters(SqlCommand cmd, IDataParameter[] parameters)
        {
            if (parameters == null)
                return;
            // Each element is cast to SqlParameter, so a different IDataParameter implementation
            // throws; input parameters left at null become DBNull.Value, because a null Value
            // makes ADO.NET omit the parameter and the statement then fails for a missing
            // argument.
            foreach (SqlParameter parameter in parameters)
            {
                if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) &&
                    (parameter.Value == null))
                {
                    parameter.Value = DBNull.Value;
                }
                cmd.Parameters.Add(parameter);
            }
        }

        /// <summary>
        /// 使用指定连接和事务执行存储过程，返回存储过程的返回值
        /// </summary>
        public static int RunProcedure(SqlConnection connection, SqlTransaction trans, string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            SqlCommand command = BuildQueryCommand(connection, storedProcName, parameters);
            command.Transaction = trans;
            // The return-value parameter is added after the caller's parameters; with the
            // ReturnValue direction, SQL Server fills it from the procedure's RETURN statement
            // regardless of its name.
            SqlParameter returnValue = command.Parameters.Add("ReturnValue", SqlDbType.Int);
            returnValue.Direction = ParameterDirection.ReturnValue;
            // rowsAffected is what ExecuteNonQuery reports for the whole procedure, and it is -1
            // when the procedure runs with SET NOCOUNT ON.
            rowsAffected = command.ExecuteNonQuery();
            return (int)returnValue.Value;
        }

        /// <summary>
        /// The caller owns the returned open connection and must close it, for example through
        /// CloseConnection or a using block.
        /// </summary>
        public static SqlConnection OpenConnection()
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        public static SqlTransaction BeginTransaction(SqlConnection connection)
        {
            return connection.BeginTransaction();
        }

        public static void CommitTransaction(SqlTransaction transaction)
        {
            transaction.Commit();
        }

        public static void RollbackTransaction(SqlTransaction transaction)
        {
            transaction.Rollback();
        }

        public static void CloseConnection(SqlConnection connection)
        {
            connection.Close();
        }
    }
}
