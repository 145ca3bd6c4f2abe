/*
 * Builds a SqlParameter array and a default command name from a data object's
 * FieldAttribute-marked properties by reflection. PARAM properties become parameters placed by
 * their Ordinal, and a COMMAND property supplies DefaultCommand. Accessor calls InitParams before
 * every execution that uses these values.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Data.SqlClient;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB
{
    public class AccessorBase
    {
        private SqlParameter[] __sqlParams = null;
        public SqlParameter[] SqlParams
        {
            get { return __sqlParams; }
        }

        /// <summary>
        /// Stays empty unless a COMMAND property is found, and a later InitParams call keeps the
        /// earlier name if the new object has none.
        /// </summary>
        private string __defaultCommand = "";
        public string DefaultCommand
        {
            get { return __defaultCommand; }
        }

        public AccessorBase()
        {
            __sqlParams = null;
            __defaultCommand = "";
        }

        protected virtual void InitParams<T>(T obj)
        {
            try
            {
                // 获取所有存储过程参数对象的属性
                List<PropertyInfo> paramProperties = new List<PropertyInfo>();
                foreach (PropertyInfo pi in obj.GetType().GetProperties())
                {
                    object[] attributes = pi.GetCustomAttributes(false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        // Any property that carries attributes must have FieldAttribute first,
                        // since the cast throws otherwise and the failure surfaces as ExceptionEx.
                        FieldAttribute binding = (FieldAttribute)attributes[0];
                        if (binding.BindingType == FieldAttributeType.PARAM)
                        {
                            paramProperties.Add(pi);
                        }
                        else if (binding.BindingType == FieldAttributeType.COMMAND)
                        {
                            __defaultCommand = (string)pi.GetGetMethod().Invoke(obj, null);
                        }
                    }
                }
                // 初始化参数对象数组
                __sqlParams = new SqlParameter[paramProperties.Count];
                // 根据存储过程参数对象的属性值和特征Attribute，来创建SqlParameter对象
                foreach (PropertyInfo pi in paramProperties)
                {
                    object value = pi.GetGetMethod().Invoke(obj, null);
                    // 判断第一个Attribute类型是否是Field
                    FieldAttribute binding = (FieldAttribute)pi.GetCustomAttributes(false)[0];
                    __sqlParams[binding.Ordinal - 1] = new SqlParameter("@" + binding.Field,
                        binding.DbType, binding.ValueLength);
                    __sqlParams[binding.Ordinal - 1].Direction = binding.Direction;
                    __sqlParams[binding.Ordinal - 1].Value = value;
                }
            }
            catch (System.Exception ex)
            {
                throw new ExceptionEx("AccessorBase.InitParams<T>()", ex.Message);
            }
        }
    }
}
