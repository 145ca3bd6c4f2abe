/*
 * Wraps one instance of a reflected data class and runs SQL queries or stored procedures whose
 * parameters are built from its properties. Each call that takes no explicit parameter list first
 * calls Init. Init rebuilds SqlParams and DefaultCommand from the current property values, so Data
 * must be filled in before the call. The result-set overload of ExecuteProcedure also copies
 * output parameter values back into Data. The connection-and-transaction overload leaves them in
 * SqlParams.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data.SqlClient;
using System.Data;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB
{
    public class Accessor<T> : AccessorBase
        where T : class, new()
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so callers set its properties
        /// through Data and reuse the same instance across calls.
        /// </summary>
        T __data = default(T);
        public T Data
        {
            get { return __data; }
        }

        public Accessor()
        {
            __data = new T();
        }

        public void Init()
        {
            InitParams<T>(__data);
        }

        public IList<T> Query(string strCommand, params SqlParameter[] cmdParms)
        {
            return CommonDbHelper.Query<T>(strCommand, cmdParms);
        }
        public IList<T> Query(SqlConnection connection, string strCommand, params SqlParameter[] cmdParms)
        {
            return CommonDbHelper.Query<T>(connection, strCommand, cmdParms);
        }

        /// <summary>
        /// A call with a single string argument binds here rather than to the params overload,
        /// because C# prefers a method's normal form over its expanded form; the parameters then
        /// come from Data.
        /// </summary>
        public IList<T> Query(string strCommand = null)
        {
            Init();

            if (strCommand == null)
                strCommand = DefaultCommand;

            // Empty means that neither an argument nor a COMMAND-bound property supplied a command
            // name.
            if (strCommand == "")
                throw new ExceptionEx("Accessor.Query", "空的SQL命令");

            return CommonDbHelper.Query<T>(strCommand, SqlParams);
        }

        // Procedure method returns ResultSet and copies out parameters back to the data object
        public IList<T> ExecuteProcedure(string storedProcName = null)
        {
            Init();

            if (storedProcName == null)
                storedProcName = DefaultCommand;

            if (storedProcName == "")
                throw new ExceptionEx("Accessor.ExecuteProcedure", "空的SQL存储过程名称");

            IList<T> ret = CommonDbHelper.ExecuteProcedure<T>(storedProcName, SqlParams);
            try
            {
                // Output values are read by position. A property with Ordinal 2 maps to
                // SqlParams[1], the same slot InitParams filled, and a DBNull result leaves the
                // property at its previous value.
                foreach (PropertyInfo pi in __data.GetType().GetProperties())
                {
                    object[] attributes = pi.GetCustomAttributes(false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        FieldAttribute binding = (FieldAttribute)attributes[0];
                        if (binding.BindingType == FieldAttributeType.PARAM)
                        {
                            if (binding.Direction == ParameterDirection.InputOutput ||
                                binding.Direction == ParameterDirection.Output ||
                                binding.Direction == ParameterDirection.ReturnValue)
                            {
                                if (SqlParams[binding.Ordinal - 1].Value != System.DBNull.Value)
                                {
                                    pi.SetValue(__data, SqlParams[binding.Ordinal - 1].Value, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("Accessor.ExecuteProcedure", ex.Message);
            }

            return ret;
        }

        // Procedure method has out parameters & return affected rows number
        public int ExecuteProcedure(SqlConnection connection, SqlTransaction transaction, string storedProcName = null)
        {
            Init();

            if (storedProcName == null)
                storedProcName = DefaultCommand;

            if (storedProcName == "")
                throw new ExceptionEx("Accessor.ExecuteProcedure", "空的SQL存储过程名称");

            int rowsAffected;
            // Unnecessary to check the return value
            CommonDbHelper.RunProcedure(connection, transaction, storedProcName, SqlParams, out rowsAffected);
            return rowsAffected;
        }
    }
}
