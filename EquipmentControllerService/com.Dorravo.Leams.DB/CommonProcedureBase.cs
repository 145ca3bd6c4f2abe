/*
 * Base for stored-procedure wrappers that send a data object's PARAM properties and write output
 * values back into it. A subclass calls InitProcedure with the object, which builds the parameter
 * list by reflection. RunProcedure then executes the procedure on a fresh connection through
 * CommonDbHelper.ExecuteProcedure. Afterwards it copies every non-NULL Output, InputOutput or
 * ReturnValue parameter into the matching property. Unlike AccessorBase, parameters are matched by
 * name rather than by Ordinal.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB
{
    public class CommonProcedureBase<T>
    {
        private string __procedureName;
        public string ProcedureName
        {
            get { return __procedureName; }
            protected set { __procedureName = value; }
        }

        private IDataParameter[] __params;
        protected IDataParameter[] SqlParams
        {
            get { return __params; }
        }

        /// <summary>
        /// Holds the object passed to InitProcedure; RunProcedure writes output values back into
        /// this same instance.
        /// </summary>
        private T __object;

        public CommonProcedureBase(string procedureName)
        {
            __procedureName = procedureName;
        }

        /// <summary>
        /// Must run before RunProcedure, because it sets both __object and the parameter array that
        /// RunProcedure sends and then reads.
        /// </summary>
        protected void InitProcedure(T obj)
        {
            __object = obj;
            try
            {
                // Parameters are kept in property enumeration order and later matched by name, so
                // Ordinal plays no part here.
                List<IDataParameter> paramsList = new List<IDataParameter>();
                // 获取存储过程的输入参数列表,装载到参数列表中
                // 获取存储过程的输出参数列表,装载到参数列表中
                foreach (PropertyInfo pi in __object.GetType().GetProperties())
                {
                    object[] attributes = pi.GetCustomAttributes(false);
                    if (attributes == null || attributes.Length <= 0)
                        continue;

                    FieldAttribute binding = (FieldAttribute)attributes[0];
                    if (binding.BindingType != FieldAttributeType.PARAM)
                        continue;
                    
                    // A null property value becomes DBNull.Value, so the parameter is sent as SQL
                    // NULL.
                    object value = pi.GetGetMethod().Invoke(__object, null) ?? DBNull.Value;
                    // ★★★此处必须提供精度和量纲
                    // Precision and scale must be non-zero if using SqlParameter with SqlDbType.Decimal.
                    SqlParameter param = new SqlParameter(binding.Field, binding.DbType, binding.ValueLength,
                        binding.Direction, false, 0, 0, String.Empty, DataRowVersion.Default, value);
                    paramsList.Add(param);
                }
                __params = paramsList.ToArray();
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonProcedureBase.InitProcedure", ex.Message);
            }
        }

        public virtual void RunProcedure()
        {
            try
            {
                // 得到存储过程数据输出值
                int rowsAffect;
                // Unnecessary to check the return value
                CommonDbHelper.ExecuteProcedure(ProcedureName, SqlParams, out rowsAffect);

                // 将存储过程输出值设置到数据模型对象中
                foreach (PropertyInfo pi in __object.GetType().GetProperties())
                {
                    object[] attributes = pi.GetCustomAttributes(false);
                    if (attributes == null || attributes.Length <= 0)
                        continue;

                    FieldAttribute binding = (FieldAttribute)attributes[0];
                    if (binding.BindingType == FieldAttributeType.PARAM &&
                        (binding.Direction == ParameterDirection.InputOutput ||
                        binding.Direction == ParameterDirection.Output ||
                        binding.Direction == ParameterDirection.ReturnValue)) 
                    {
                        // Linear search by name. Field is used unchanged as the ParameterName, so
                        // an output bound with Field "Result" finds the parameter named "Result".
                        foreach (SqlParameter param in SqlParams)
                        {
                            if (binding.Field.Equals(param.ParameterName))
                            {
                                // A NULL output leaves the property at its previous value rather
                                // than assigning DBNull.
                                if (param.Value == DBNull.Value)
                                    break;

                                pi.SetValue(__object, param.Value, null);
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("CommonProcedureBase.RunProcedure", ex.Message);
            }
        }
    }
}
