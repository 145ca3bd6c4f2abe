/*
 * Serves as both the input and the result-row shape for the command
 * spGetUnupdatedOfflineRecordByIp. Eleven COLUMN properties describe a row: ids, IP, card, user
 * name, start and end dates, flag, controller type and a per-person count. Two PARAM properties,
 * ParamIP and ParamControllerType, are the inputs and share their backing fields with the IP and
 * ControllerType columns. A value set for the parameters is therefore also visible through the
 * column properties, and the other way round. The constructor gives every field a non-null
 * default, using SqlDateTime.MinValue for both dates.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetUnupdatedOfflineRecordByIP
    {
        /// <summary>
        /// Eleven fields back thirteen data properties because __IP and __controllerType each serve
        /// both a column and a parameter.
        /// </summary>
        private Guid __id;
        private Guid __equipmentId;
        private Guid __userId;
        private String __IP;
        private int __card;
        private String __userName;
        private DateTime __startDate;
        private DateTime __endDate;
        private int __flagId;
        private int __controllerType;
        private int __offlineRecordNumPerPerson;


        /// <summary>
        /// Column ordinals run 1 to 11 in declaration order, and the parameter ordinals restart at
        /// 1.
        /// </summary>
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

        [Field(FieldAttributeType.COLUMN, 2, "EquipmentID", SqlDbType.UniqueIdentifier, 16)]
        public Guid EquipmentId
        {
            get
            {
                return this.__equipmentId;
            }
            set
            {
                this.__equipmentId = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 3, "UserID", SqlDbType.UniqueIdentifier, 16)]
        public Guid UserId
        {
            get
            {
                return this.__userId;
            }
            set
            {
                this.__userId = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 4, "IP", SqlDbType.VarChar, 20)]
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

        /// <summary>
        /// UserName is NVarChar(50) text stored alongside the UserID Guid. The class does not link
        /// the two.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 6, "UserName", SqlDbType.NVarChar, 50)]
        public String UserName
        {
            get
            {
                return this.__userName;
            }
            set
            {
                this.__userName = value;
            }
        }

        /// <summary>
        /// StartDate and EndDate are DateTime columns of size 8 that start at 1753-01-01. The class
        /// does not require StartDate to come before EndDate.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 7, "StartDate", SqlDbType.DateTime, 8)]
        public DateTime StartDate
        {
            get
            {
                return this.__startDate;
            }
            set
            {
                this.__startDate = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 8, "EndDate", SqlDbType.DateTime, 8)]
        public DateTime EndDate
        {
            get
            {
                return this.__endDate;
            }
            set
            {
                this.__endDate = value;
            }
        }

        /// <summary>
        /// FlagID is an Int column whose codes are not defined in this class, and it starts at 0.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 9, "FlagID", SqlDbType.Int, 4)]
        public int FlagId
        {
            get
            {
                return this.__flagId;
            }
            set
            {
                this.__flagId = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 10, "ControllerType", SqlDbType.Int, 4)]
        public int ControllerType
        {
            get
            {
                return this.__controllerType;
            }
            set
            {
                this.__controllerType = value;
            }
        }

        /// <summary>
        /// The column is named OfflineRecordNum while the property is OfflineRecordNumPerPerson.
        /// The attribute string is what names the column, so renaming the property leaves it
        /// unchanged.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 11, "OfflineRecordNum", SqlDbType.Int, 4)]
        public int OfflineRecordNumPerPerson
        {
            get
            {
                return this.__offlineRecordNumPerPerson;
            }
            set
            {
                this.__offlineRecordNumPerPerson = value;
            }
        }

        //////////////////// With parameters defined ////////////////////
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public String ParamIP
        {
            // ParamIP reads and writes __IP, the same field as the IP column. Setting ParamIP to
            // "x" makes IP return "x" too, and a later write to IP replaces the parameter value.
            get
            {
                return this.__IP;
            }
            set
            {
                this.__IP = value;
            }
        }

        [Field(FieldAttributeType.PARAM, 2, "ControllerType", SqlDbType.Int, 4, ParameterDirection.Input)]
        public int ParamControllerType
        {
            // ParamControllerType shares __controllerType with ControllerType, so the two
            // properties always return the same number. For example, setting either to 1 makes
            // both read 1.
            get
            {
                return this.__controllerType;
            }
            set
            {
                this.__controllerType = value;
            }
        }


        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get
            {
                // The string ends in "ByIp" while the class name ends in "ByIP". The string, not
                // the class name, is the command name.
                return "spGetUnupdatedOfflineRecordByIp";
            }
        }


        /* Default constructor */
        public GetUnupdatedOfflineRecordByIP()
        {
            this.__id = Guid.Empty;
            this.__equipmentId = Guid.Empty;
            this.__userId = Guid.Empty;
            this.__IP = "";
            this.__card = 0;
            this.__userName = "";
            // Both dates start at SqlDateTime.MinValue, which is 1 January 1753, the earliest SQL
            // Server datetime. DateTime.MinValue would be out of that range.
            this.__startDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            this.__endDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            this.__flagId = 0;
            this.__controllerType = 0;
            this.__offlineRecordNumPerPerson = 0;
        }
    }
}
