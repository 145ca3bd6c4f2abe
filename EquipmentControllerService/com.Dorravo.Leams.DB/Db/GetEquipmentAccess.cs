/*
 * Describes one equipment usage row of 25 columns, each a get/set property over a private field.
 * Each property is tagged with a COLUMN Field attribute carrying its ordinal 1 to 25, column name,
 * SqlDbType and size. No command or parameter attribute appears, so the class is only a row shape
 * for code that reads rows into it. The constructor sets every field to a non-null default: empty
 * strings, Guid.Empty, false, 0, and SqlDateTime.MinValue for the three datetimes.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetEquipmentAccess
    {
        /// <summary>
        /// Fields are named after their properties, with two exceptions. __manualInputUser backs
        /// ManualInputUserName and __sample backs SampleNum, so search by property name when
        /// tracing a column to its field.
        /// </summary>
        private String __equipmentName;
        private String __lab;
        private DateTime __openTime;
        private String __openUserName;
        private DateTime __closeTime;
        private String __closeUserName;
        private DateTime __duration;
        private Boolean __isStranger;
        private String __projectName;
        private int __status;
        private int __projectType;
        private String __feedbackComments;
        private Guid __id;
        private Boolean __isAdmin;
        private Guid __userId;
        private String __appointmentId;
        private Boolean __lebsUpdated;
        private String __lebsUsedRecordId;
        private String __remark;
        private String __openUserDirector;
        private String __updateUserName;
        private String __manualInputUser;
        private String __unit;
        private Boolean __isSample;
        private int __sample;

        /// <summary>
        /// Ordinals run 1 to 25 in declaration order with no gaps. The NVarChar sizes used here
        /// (50, 100 and 250) are character lengths, so EquipmentName and Lab take up to 100
        /// characters.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 1, "EquipmentName", SqlDbType.NVarChar, 100)]
        public String EquipmentName
        {
            get
            {
                return this.__equipmentName;
            }
            set
            {
                this.__equipmentName = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 2, "Lab", SqlDbType.NVarChar, 100)]
        public String Lab
        {
            get
            {
                return this.__lab;
            }
            set
            {
                this.__lab = value;
            }
        }

        /// <summary>
        /// OpenTime, CloseTime and Duration are all DateTime with size 8 and start at
        /// SqlDateTime.MinValue. An unset one therefore reads as 1753-01-01 00:00:00, not as
        /// DateTime.MinValue.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 3, "OpenTime", SqlDbType.DateTime, 8)]
        public DateTime OpenTime
        {
            get
            {
                return this.__openTime;
            }
            set
            {
                this.__openTime = value;
            }
        }

        /// <summary>
        /// OpenUserName, CloseUserName, OpenUserDirector and UpdateUserName are NVarChar(50) text.
        /// The class keeps them apart from the UserID Guid and does not link a name to an id.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 4, "OpenUserName", SqlDbType.NVarChar, 50)]
        public String OpenUserName
        {
            get
            {
                return this.__openUserName;
            }
            set
            {
                this.__openUserName = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 5, "CloseTime", SqlDbType.DateTime, 8)]
        public DateTime CloseTime
        {
            get
            {
                return this.__closeTime;
            }
            set
            {
                this.__closeTime = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 6, "CloseUserName", SqlDbType.NVarChar, 50)]
        public String CloseUserName
        {
            get
            {
                return this.__closeUserName;
            }
            set
            {
                this.__closeUserName = value;
            }
        }

        /// <summary>
        /// Duration is typed DateTime, not TimeSpan, to match its SqlDbType.DateTime column. Like
        /// the other times it starts at the 1753 minimum.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 7, "Duration", SqlDbType.DateTime, 8)]
        public DateTime Duration
        {
            get
            {
                return this.__duration;
            }
            set
            {
                this.__duration = value;
            }
        }

        /// <summary>
        /// The four Bit columns (IsStranger, IsAdmin, LebsUpdated and IsSample) map to Boolean and
        /// start as false.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 8, "IsStranger", SqlDbType.Bit, 1)]
        public Boolean IsStranger
        {
            get
            {
                return this.__isStranger;
            }
            set
            {
                this.__isStranger = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 9, "ProjectName", SqlDbType.NVarChar, 100)]
        public String ProjectName
        {
            get
            {
                return this.__projectName;
            }
            set
            {
                this.__projectName = value;
            }
        }

        /// <summary>
        /// Status and ProjectType are plain ints whose codes are not defined in this class, and
        /// both start at 0.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 10, "Status", SqlDbType.Int, 4)]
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

        [Field(FieldAttributeType.COLUMN, 11, "ProjectType", SqlDbType.Int, 4)]
        public int ProjectType
        {
            get
            {
                return this.__projectType;
            }
            set
            {
                this.__projectType = value;
            }
        }

        /// <summary>
        /// FeedbackComments is limited to 100 characters, less than the 250 allowed for Remark.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 12, "FeedbackComments", SqlDbType.NVarChar, 100)]
        public String FeedbackComments
        {
            get
            {
                return this.__feedbackComments;
            }
            set
            {
                this.__feedbackComments = value;
            }
        }

        /// <summary>
        /// ID is ordinal 13 here, whereas the other row classes in this set put ID at ordinal 1. It
        /// is a 16-byte UniqueIdentifier that starts as Guid.Empty.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 13, "ID", SqlDbType.UniqueIdentifier, 16)]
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

        [Field(FieldAttributeType.COLUMN, 14, "IsAdmin", SqlDbType.Bit, 1)]
        public Boolean IsAdmin
        {
            get
            {
                return this.__isAdmin;
            }
            set
            {
                this.__isAdmin = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 15, "UserID", SqlDbType.UniqueIdentifier, 16)]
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

        /// <summary>
        /// AppointmentId and LebsUsedRecordID are VarChar(50) strings, not Guids, so these
        /// identifiers are carried as text and start as the empty string.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 16, "AppointmentId", SqlDbType.VarChar, 50)]
        public String AppointmentId
        {
            get
            {
                return this.__appointmentId;
            }
            set
            {
                this.__appointmentId = value;
            }
        }

        /// <summary>
        /// LebsUpdated is tied to LebsUsedRecordId only by name. The class sets each on its own,
        /// starting them at false and the empty string.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 17, "LebsUpdated", SqlDbType.Bit, 1)]
        public Boolean LebsUpdated
        {
            get
            {
                return this.__lebsUpdated;
            }
            set
            {
                this.__lebsUpdated = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 18, "LebsUsedRecordID", SqlDbType.VarChar, 50)]
        public String LebsUsedRecordId
        {
            get
            {
                return this.__lebsUsedRecordId;
            }
            set
            {
                this.__lebsUsedRecordId = value;
            }
        }

        /// <summary>
        /// Remark allows 250 characters, the widest string column in this class.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 19, "Remark", SqlDbType.NVarChar, 250)]
        public String Remark
        {
            get
            {
                return this.__remark;
            }
            set
            {
                this.__remark = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 20, "OpenUserDirector", SqlDbType.NVarChar, 50)]
        public String OpenUserDirector
        {
            get
            {
                return this.__openUserDirector;
            }
            set
            {
                this.__openUserDirector = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 21, "UpdateUserName", SqlDbType.NVarChar, 50)]
        public String UpdateUserName
        {
            get
            {
                return this.__updateUserName;
            }
            set
            {
                this.__updateUserName = value;
            }
        }

        /// <summary>
        /// The attribute names the column ManualInputUserName to match the property, even though
        /// the backing field is __manualInputUser.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 22, "ManualInputUserName", SqlDbType.NVarChar, 50)]
        public String ManualInputUserName
        {
            get
            {
                return this.__manualInputUser;
            }
            set
            {
                this.__manualInputUser = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 23, "Unit", SqlDbType.NVarChar, 100)]
        public String Unit
        {
            get
            {
                return this.__unit;
            }
            set
            {
                this.__unit = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 24, "IsSample", SqlDbType.Bit, 1)]
        public Boolean IsSample
        {
            get
            {
                return this.__isSample;
            }
            set
            {
                this.__isSample = value;
            }
        }

        /// <summary>
        /// SampleNum is stored in __sample and is separate from IsSample. The class does not derive
        /// either one from the other, so each must be set on its own.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 25, "SampleNum", SqlDbType.Int, 4)]
        public int SampleNum
        {
            get
            {
                return this.__sample;
            }
            set
            {
                this.__sample = value;
            }
        }

        /* Default constructor */
        public GetEquipmentAccess()
        {
            // Strings start as the empty string rather than null, so a text property read on a
            // fresh instance returns "" until something assigns it.
            this.__equipmentName = "";
            this.__lab = "";
            // SqlDateTime.MinValue.Value is 1753-01-01, the earliest SQL Server datetime.
            // DateTime.MinValue would fall outside that range.
            this.__openTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            this.__openUserName = "";
            this.__closeTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            this.__closeUserName = "";
            this.__duration = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            this.__isStranger = false;
            this.__projectName = "";
            this.__status = 0;
            this.__projectType = 0;
            this.__feedbackComments = "";
            this.__id = Guid.Empty;
            this.__isAdmin = false;
            this.__userId = Guid.Empty;
            this.__appointmentId = "";
            this.__lebsUpdated = false;
            this.__lebsUsedRecordId = "";
            this.__remark = "";
            this.__openUserDirector = "";
            this.__updateUserName = "";
            this.__manualInputUser = "";
            this.__unit = "";
            this.__isSample = false;
            this.__sample = 0;
        }
    }
}
