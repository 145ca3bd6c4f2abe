/*
 * Carries one door access record as eleven column-mapped properties, numbered 1 to 11 by their
 * Field COLUMN attributes, each with the column's name, SQL type and size. Text such as DoorName,
 * Lab, UserName and Unit is held as strings, while Operation and Status are raw int codes and
 * OptTime is a datetime. There is no command or parameter here, and the constructor gives every
 * field a non-null default that can be stored.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
    public class DoorAccessRecord
    {
        private Guid __doorAccessRecordId;
        [Field(FieldAttributeType.COLUMN, 1, "DoorAccessRecordID", SqlDbType.UniqueIdentifier, 16)]
        public Guid DoorAccessRecordId
        {
            get { return __doorAccessRecordId; }
            set { __doorAccessRecordId = value; }
        }

        private String __doorName;
        [Field(FieldAttributeType.COLUMN, 2, "DoorName", SqlDbType.NVarChar, 100)]
        public String DoorName
        {
            get { return __doorName; }
            set { __doorName = value; }
        }

        private String __lab;
        [Field(FieldAttributeType.COLUMN, 3, "Lab", SqlDbType.NVarChar, 100)]
        public String Lab
        {
            get { return __lab; }
            set { __lab = value; }
        }

        private String __userName;
        [Field(FieldAttributeType.COLUMN, 4, "UserName", SqlDbType.NVarChar, 50)]
        public String UserName
        {
            get { return __userName; }
            set { __userName = value; }
        }

        private String __director;
        [Field(FieldAttributeType.COLUMN, 5, "Director", SqlDbType.NVarChar, 50)]
        public String Director
        {
            get { return __director; }
            set { __director = value; }
        }

        private Int32 __operation;
        /// <summary>
        /// Operation and Status are plain Int32 values. This class has no enum and does no range
        /// check, so it accepts any int.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 6, "Operation", SqlDbType.Int, 4)]
        public Int32 Operation
        {
            get { return __operation; }
            set { __operation = value; }
        }

        private DateTime __optTime;
        /// <summary>
        /// Size 8 matches the eight bytes SQL Server uses for a datetime value.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 7, "OptTime", SqlDbType.DateTime, 8)]
        public DateTime OptTime
        {
            get { return __optTime; }
            set { __optTime = value; }
        }

        private String __unit;
        [Field(FieldAttributeType.COLUMN, 8, "Unit", SqlDbType.NVarChar, 100)]
        public String Unit
        {
            get { return __unit; }
            set { __unit = value; }
        }

        private String __identityCardNo;
        [Field(FieldAttributeType.COLUMN, 9, "IdentityCardNo", SqlDbType.NVarChar, 100)]
        public String IdentityCardNo
        {
            get { return __identityCardNo; }
            set { __identityCardNo = value; }
        }

        private String __inputStr;
        [Field(FieldAttributeType.COLUMN, 10, "InputStr", SqlDbType.NVarChar, 50)]
        public String InputStr
        {
            get { return __inputStr; }
            set { __inputStr = value; }
        }

        private Int32 __status;
        [Field(FieldAttributeType.COLUMN, 11, "Status", SqlDbType.Int, 4)]
        public Int32 Status
        {
            get { return __status; }
            set { __status = value; }
        }

        public DoorAccessRecord()
        {
            __doorAccessRecordId = Guid.Empty;
            __doorName = "";
            __lab = "";
            __userName = "";
            __director = "";
            __operation = 0;
            // SqlDateTime.MinValue.Value is the earliest moment a SQL Server datetime can hold.
            // DateTime.MinValue lies below that range and cannot be stored as SqlDbType.DateTime,
            // so this default stays in range.
            __optTime = SqlDateTime.MinValue.Value;
            __unit = "";
            __identityCardNo = "";
            __inputStr = "";
            __status = 0;
        }
    }
}
