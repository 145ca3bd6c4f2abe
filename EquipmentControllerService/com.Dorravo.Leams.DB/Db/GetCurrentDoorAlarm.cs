/*
 * Combines the value sent to the alarm query whose name DefaultCommand returns with the values
 * that come back from it. UserId is the single input parameter. The eight COLUMN properties,
 * ordinals 1 to 8, take the door, lab, alarm flag, interval and time of one result row. The
 * parameter ordinal restarts at 1, so columns and parameters are numbered separately. The
 * constructor gives every field a non-null default.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetCurrentDoorAlarm
    {
        private Guid __doorAlarmId;
        [Field(FieldAttributeType.COLUMN, 1, "DoorAlarmID", SqlDbType.UniqueIdentifier, 16)]
        public Guid DoorAlarmId
        {
            get { return __doorAlarmId; }
            set { __doorAlarmId = value; }
        }

        private Guid __doorId;
        [Field(FieldAttributeType.COLUMN, 2, "DoorID", SqlDbType.UniqueIdentifier, 16)]
        public Guid DoorId
        {
            get { return __doorId; }
            set { __doorId = value; }
        }

        private String __doorName;
        [Field(FieldAttributeType.COLUMN, 3, "DoorName", SqlDbType.NVarChar, 100)]
        public String DoorName
        {
            get { return __doorName; }
            set { __doorName = value; }
        }

        private Guid __labOrganizationId;
        [Field(FieldAttributeType.COLUMN, 4, "LabOrganizationID", SqlDbType.UniqueIdentifier, 16)]
        public Guid LabOrganizationId
        {
            get { return __labOrganizationId; }
            set { __labOrganizationId = value; }
        }

        private String __labName;
        [Field(FieldAttributeType.COLUMN, 5, "LabName", SqlDbType.NVarChar, 100)]
        public String LabName
        {
            get { return __labName; }
            set { __labName = value; }
        }

        private Boolean __alarm;
        /// <summary>
        /// Alarm is a bit column, so the flag maps to false or true.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 6, "Alarm", SqlDbType.Bit, 1)]
        public Boolean Alarm
        {
            get { return __alarm; }
            set { __alarm = value; }
        }

        private Int32 __interval;
        /// <summary>
        /// Interval is a raw 4-byte int, and this class fixes no unit or range for it.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 7, "Interval", SqlDbType.Int, 4)]
        public Int32 Interval
        {
            get { return __interval; }
            set { __interval = value; }
        }

        private DateTime __optTime;
        [Field(FieldAttributeType.COLUMN, 8, "OptTime", SqlDbType.DateTime, 8)]
        public DateTime OptTime
        {
            get { return __optTime; }
            set { __optTime = value; }
        }

        private Guid __userId;
        /// <summary>
        /// Tagged PARAM with direction Input rather than COLUMN, so UserId is what is sent with the
        /// command, not a value read from a row.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 1, "UserID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid UserId
        {
            get { return __userId; }
            set { __userId = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spGetCurrentDoorAlarm"; }
        }

        public GetCurrentDoorAlarm()
        {
            __doorAlarmId = Guid.Empty;
            __doorId = Guid.Empty;
            __doorName = "";
            __labOrganizationId = Guid.Empty;
            __labName = "";
            __alarm = false;
            __interval = 0;
            // The SQL Server datetime minimum keeps OptTime within the range a SqlDbType.DateTime
            // value allows.
            __optTime = SqlDateTime.MinValue.Value;
            __userId = Guid.Empty;
        }
    }
}
