/*
 * Attribute that binds a property to a stored-procedure parameter, a result column or the command
 * name. It records the binding kind, ordinal, SQL name, SQL type, size and direction, which the
 * reflection helpers turn into SqlParameter objects or use for column positions. The stored size
 * is adjusted for fixed-size SQL types.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB
{
    /// <summary>
    /// AllowMultiple false keeps one FieldAttribute per property, and the readers take
    /// attributes[0].
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class FieldAttribute : Attribute
    {
        private FieldAttributeType __bindingType;
        public FieldAttributeType BindingType
        {
            get { return __bindingType; }
        }

        private int __ordinal;
        public int Ordinal
        {
            get { return __ordinal; }
            set { __ordinal = value; }
        }

        private string __field;
        public string Field
        {
            get { return __field; }
        }

        private SqlDbType __dbType;
        public SqlDbType DbType
        {
            get { return __dbType; }
        }

        private int __valueLength;
        public int ValueLength
        {
            get { return __valueLength; }
        }
        
        private ParameterDirection __direction;
        public ParameterDirection Direction
        {
            get { return __direction; }
        }

        /// <summary>
        /// Leaves Direction at the enum's zero value, which is none of ParameterDirection's named
        /// members. The COLUMN bindings in Proc use this form.
        /// </summary>
        public FieldAttribute(FieldAttributeType bindingType, int ordinal, string field, SqlDbType dbType, int valueLength)
        {
            __bindingType = bindingType;
            __ordinal = ordinal;
            __field = field;
            __dbType = dbType;
            // GetSqlTypeLength reads __dbType rather than its dbType argument, so __dbType must be
            // assigned before this call.
            __valueLength = GetSqlTypeLength(__dbType, valueLength);
        }
        public FieldAttribute(FieldAttributeType bindingType, int ordinal, string field, SqlDbType dbType, int valueLength
            , ParameterDirection direction)
        {
            __bindingType = bindingType;
            __ordinal = ordinal;
            __field = field;
            __dbType = dbType;
            __valueLength = GetSqlTypeLength(__dbType, valueLength);
            __direction = direction;
        }
        /// <summary>
        /// Only BindingType is set; the COMMAND bindings need nothing else.
        /// </summary>
        public FieldAttribute(FieldAttributeType bindingType)
        {
            __bindingType = bindingType;
        }
        
        // Procedure: return value
        public FieldAttribute(int ordinal)
        {
            __bindingType = FieldAttributeType.PARAM;
            __ordinal = ordinal;
            // AccessorBase prefixes this name as "@ReturnValue", while CommonProcedureBase uses
            // "ReturnValue" unchanged.
            __field = "ReturnValue";
            __dbType = SqlDbType.Int;
            __valueLength = GetSqlTypeLength(__dbType, 4);
            __direction = ParameterDirection.ReturnValue;
        }

        private int GetSqlTypeLength(SqlDbType dbType, int defaultLength)
        {
            // Fixed-size types ignore the declared length: Int declared with 8 becomes 4, while
            // NVarChar declared with 100 keeps 100.
            switch (__dbType)
            {
                case SqlDbType.UniqueIdentifier:
                    return 16;
                case SqlDbType.DateTime:
                    return 8;
                case SqlDbType.Bit:
                    return 1;
                case SqlDbType.Int:
                    return 4;
                default:
                    return defaultLength;
            }
        }
    }
}
