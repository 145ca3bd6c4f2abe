/*
 * Carries one row of a continued door authorization as 21 column-mapped properties, numbered 1 to
 * 21 by their Field COLUMN attributes. It holds the same user, authorizer and door columns as
 * DoorAuthorization, but gives its time window as StartTime and EndTime plus StartYear, EndYear,
 * Month and Week. Those four extra columns sit at ordinals 8 to 11, so every later column is four
 * places higher than its DoorAuthorization counterpart: AuthorizationNote is 12 here against 8
 * there. The constructor sets strings empty, Guids to Guid.Empty, ints to 0 and dates to the SQL
 * Server datetime minimum.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
    public class DoorContinuedAuthorization
    {
        private Guid __id;
        [Field(FieldAttributeType.COLUMN, 1, "ID", SqlDbType.UniqueIdentifier, 16)]
        public Guid Id
        {
            get { return __id; }
            set { __id = value; }
        }

        private Guid __userId;
        [Field(FieldAttributeType.COLUMN, 2, "UserID", SqlDbType.UniqueIdentifier, 16)]
        public Guid UserId
        {
            get { return __userId; }
            set { __userId = value; }
        }

        private String __userName;
        [Field(FieldAttributeType.COLUMN, 3, "UserName", SqlDbType.NVarChar, 50)]
        public String UserName
        {
            get { return __userName; }
            set { __userName = value; }
        }

        private Int32 __card;
        [Field(FieldAttributeType.COLUMN, 4, "Card", SqlDbType.Int, 4)]
        public Int32 Card
        {
            get { return __card; }
            set { __card = value; }
        }

        private String __director;
        [Field(FieldAttributeType.COLUMN, 5, "Director", SqlDbType.NVarChar, 50)]
        public String Director
        {
            get { return __director; }
            set { __director = value; }
        }

        private DateTime __startDate;
        /// <summary>
        /// The column and property are StartTime, but the backing field is __startDate. EndTime is
        /// likewise backed by __endDate.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 6, "StartTime", SqlDbType.DateTime, 8)]
        public DateTime StartTime
        {
            get { return __startDate; }
            set { __startDate = value; }
        }

        private DateTime __endDate;
        [Field(FieldAttributeType.COLUMN, 7, "EndTime", SqlDbType.DateTime, 8)]
        public DateTime EndTime
        {
            get { return __endDate; }
            set { __endDate = value; }
        }

        private Int32 __startYear;
        /// <summary>
        /// StartYear and EndYear are plain ints, not dates, and start at 0. Nothing here checks
        /// that they form a valid range.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 8, "StartYear", SqlDbType.Int, 4)]
        public Int32 StartYear
        {
            get { return __startYear; }
            set { __startYear = value; }
        }

        private Int32 __endYear;
        [Field(FieldAttributeType.COLUMN, 9, "EndYear", SqlDbType.Int, 4)]
        public Int32 EndYear
        {
            get { return __endYear; }
            set { __endYear = value; }
        }

        private String __month;
        /// <summary>
        /// Month and Week are free text of up to 50 characters, and this class neither parses nor
        /// validates their content.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 10, "Month", SqlDbType.NVarChar, 50)]
        public String Month
        {
            get { return __month; }
            set { __month = value; }
        }

        private String __week;
        [Field(FieldAttributeType.COLUMN, 11, "Week", SqlDbType.NVarChar, 50)]
        public String Week
        {
            get { return __week; }
            set { __week = value; }
        }

        private String __authorizationNote;
        [Field(FieldAttributeType.COLUMN, 12, "AuthorizationNote", SqlDbType.NVarChar, 250)]
        public String AuthorizationNote
        {
            get { return __authorizationNote; }
            set { __authorizationNote = value; }
        }

        private Guid __authorizerId;
        [Field(FieldAttributeType.COLUMN, 13, "AuthorizerID", SqlDbType.UniqueIdentifier, 16)]
        public Guid AuthorizerId
        {
            get { return __authorizerId; }
            set { __authorizerId = value; }
        }

        private String __authorizer;
        [Field(FieldAttributeType.COLUMN, 14, "Authorizer", SqlDbType.NVarChar, 50)]
        public String Authorizer
        {
            get { return __authorizer; }
            set { __authorizer = value; }
        }

        private DateTime __authorizationTime;
        [Field(FieldAttributeType.COLUMN, 15, "AuthorizationTime", SqlDbType.DateTime, 8)]
        public DateTime AuthorizationTime
        {
            get { return __authorizationTime; }
            set { __authorizationTime = value; }
        }

        private Guid __doorId;
        /// <summary>
        /// The door columns, DoorID through LabOrganizationID at ordinals 16 to 21, carry door
        /// details alongside the authorization itself.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 16, "DoorID", SqlDbType.UniqueIdentifier, 16)]
        public Guid DoorId
        {
            get { return __doorId; }
            set { __doorId = value; }
        }

        private String __doorName;
        [Field(FieldAttributeType.COLUMN, 17, "DoorName", SqlDbType.NVarChar, 100)]
        public String DoorName
        {
            get { return __doorName; }
            set { __doorName = value; }
        }

        private String __ip;
        [Field(FieldAttributeType.COLUMN, 18, "IP", SqlDbType.VarChar, 20)]
        public String IP
        {
            get { return __ip; }
            set { __ip = value; }
        }

        private Int32 __port;
        [Field(FieldAttributeType.COLUMN, 19, "Port", SqlDbType.Int, 4)]
        public Int32 Port
        {
            get { return __port; }
            set { __port = value; }
        }

        private String __lab;
        [Field(FieldAttributeType.COLUMN, 20, "Lab", SqlDbType.NVarChar, 100)]
        public String Lab
        {
            get { return __lab; }
            set { __lab = value; }
        }

        private Guid __labOrganizationId;
        [Field(FieldAttributeType.COLUMN, 21, "LabOrganizationID", SqlDbType.UniqueIdentifier, 16)]
        public Guid LabOrganizationId
        {
            get { return __labOrganizationId; }
            set { __labOrganizationId = value; }
        }

        public DoorContinuedAuthorization()
        {
            __id = Guid.Empty;
            __userId = Guid.Empty;
            __userName = "";
            __card = 0;
            __director = "";
            // SqlDateTime.MinValue.Value is the lowest value a SQL Server datetime can hold, so
            // StartTime, EndTime and AuthorizationTime start at a storable value, unlike
            // DateTime.MinValue.
            __startDate = SqlDateTime.MinValue.Value;
            __endDate = SqlDateTime.MinValue.Value;
            __startYear = 0;
            __endYear = 0;
            __month = "";
            __week = "";
            __authorizationNote = "";
            __authorizerId = Guid.Empty;
            __authorizer = "";
            __authorizationTime = SqlDateTime.MinValue.Value;
            __doorId = Guid.Empty;
            __doorName = "";
            __ip = "";
            __port = 0;
            __lab = "";
            __labOrganizationId = Guid.Empty;
        }
    }
}
