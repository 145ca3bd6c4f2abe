/*
 * Holds one result row with five columns (ID, IP, EndTime, Status and Card), each a get/set
 * property over a private field. Each property carries a COLUMN Field attribute giving its
 * position 1 to 5, column name, SqlDbType and size. There is no command or parameter attribute, so
 * the class only describes the row's shape for whatever code fills it. The constructor gives every
 * field a non-null starting value.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetAutoShutdownEquipment
    {
        private Guid __id;
        private String __IP;
        private DateTime __endTime;
        private int __status;
        private int __card;


        [Field(FieldAttributeType.COLUMN, 1, "ID", SqlDbType.UniqueIdentifier, 16)]
        public Guid Id
        {
            get
            {
                return this.__id;
            }
            set
            {
                this.__id = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 2, "IP", SqlDbType.VarChar, 20)]
        public String IP
        {
            get
            {
                return this.__IP;
            }
            set
            {
                this.__IP = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 3, "EndTime", SqlDbType.DateTime, 8)]
        public DateTime EndTime
        {
            get
            {
                return this.__endTime;
            }
            set
            {
                this.__endTime = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 4, "Status", SqlDbType.Int, 4)]
        public int Status
        {
            get
            {
                return this.__status;
            }
            set
            {
                this.__status = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 5, "Card", SqlDbType.Int, 4)]
        public int Card
        {
            get
            {
                return this.__card;
            }
            set
            {
                this.__card = value;
            }
        }
  

        /* Default constructor */
        public GetAutoShutdownEquipment()
        {
            this.__id = Guid.Empty;
            this.__IP = "";
            // SqlDateTime.MinValue (1 January 1753) is used instead of DateTime.MinValue because
            // year 1 is outside the range a SQL Server datetime accepts. That keeps an unset
            // EndTime a storable value.
            this.__endTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            this.__status = 0;
            this.__card = 0;
        }
    }
}
