/*
 * Data classes that describe stored procedures for Accessor and the reflection helpers. Each PARAM
 * property declares a procedure parameter with its ordinal, SQL type, size and direction. The
 * COMMAND property returns the procedure name, which becomes DefaultCommand. COLUMN properties
 * receive result-set columns by position. The constructors set the values that are sent when
 * callers leave inputs unset, and that remain when an output or column comes back NULL.
 */
using System;
using System.Data;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
    #region GetEquipmentIPFromId

    /// <summary>
    /// Input EquipmentID, outputs IP and IsOK. The ordinals run 1 to 3, so AccessorBase can place
    /// them in a three-slot array.
    /// </summary>
    public class GetEquipmentIPFromId
    {
        private Guid __equipmentId;
        [Field(FieldAttributeType.PARAM, 1, "EquipmentID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid EquipmentId
        {
            get { return __equipmentId; }
            set { __equipmentId = value; }
        }

        private string __IP;
        /// <summary>
        /// Size 20 is passed to SqlParameter as given, since GetSqlTypeLength fixes sizes only for
        /// UniqueIdentifier, DateTime, Bit and Int.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 2, "IP", SqlDbType.VarChar, 20, ParameterDirection.Output)]
        public string IP
        {
            get { return __IP; }
            set { __IP = value; }
        }

        private bool __isOK;
        /// <summary>
        /// A Bit output maps to bool. If the procedure returns NULL, the property keeps its
        /// constructor value false.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 3, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
        public bool IsOK
        {
            get { return __isOK; }
            set { __isOK = value; }
        }

        /// <summary>
        /// Uses the one-argument FieldAttribute constructor. AccessorBase.InitParams reads this
        /// getter to fill DefaultCommand, so Accessor calls can omit the procedure name.
        /// </summary>
        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get { return "spGetEquipmentIPFromID"; }
        }

        /// <summary>
        /// These defaults are the input values sent when callers set nothing, and they remain for
        /// outputs that come back NULL.
        /// </summary>
        public GetEquipmentIPFromId()
        {
            __equipmentId = Guid.Empty;
            __IP = "";
            __isOK = false;
        }
    }

    #endregion

    #region ResetAllOfflineRecordByIp

    /// <summary>
    /// Two inputs and one Int output. Result is read back at ordinal 3, that is SqlParams[2], in
    /// Accessor.ExecuteProcedure.
    /// </summary>
    public class ResetAllOfflineRecordByIP
    {
        private string __ip;
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public string IP
        {
            get { return __ip; }
            set { __ip = value; }
        }

        private int __controllerType;
        [Field(FieldAttributeType.PARAM, 2, "ControllerType", SqlDbType.Int, 4, ParameterDirection.Input)]
        public int ControllerType
        {
            get { return __controllerType; }
            set { __controllerType = value; }
        }

        private int __result;
        [Field(FieldAttributeType.PARAM, 3, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
        public int Result
        {
            get { return __result; }
            set { __result = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get { return "spResetAllOfflineRecordByIp"; }
        }

        public ResetAllOfflineRecordByIP()
        {
            __ip = "";
            __controllerType = 0;
            __result = 0;
        }
    }

    #endregion

    #region SetNeedUpdateControllerByAdmin

    /// <summary>
    /// One input and one output, so SqlParams has exactly two slots; NeedUpdateCount is filled from
    /// slot 1 after execution.
    /// </summary>
    public class SetNeedUpdateControllerByAdmin
    {
        private Guid __adminId;
        [Field(FieldAttributeType.PARAM, 1, "AdminID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid AdminId
        {
            get { return __adminId; }
            set { __adminId = value; }
        }

        private int __needUpdateCount;
        [Field(FieldAttributeType.PARAM, 2, "NeedUpdateCount", SqlDbType.Int, 4, ParameterDirection.Output)]
        public int NeedUpdateCount
        {
            get { return __needUpdateCount; }
            set { __needUpdateCount = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get { return "spSetNeedUpdateControllerByAdmin"; }
        }

        public SetNeedUpdateControllerByAdmin()
        {
            __adminId = Guid.Empty;
            __needUpdateCount = 0;
        }
    }

    #endregion

    #region GetUnupdatedDoorAlarm

    /// <summary>
    /// Serves both directions. COLUMN properties 1 to 12 receive result rows by column position,
    /// and the single PARAM property AuthorizationFlag, ordinal 1, is the only procedure input.
    /// </summary>
    public class GetUnupdatedDoorAlarm
    {
        private Guid __doorAlarmId;
        /// <summary>
        /// COLUMN ordinals are column positions in the result set, so ordinal 1 reads the first
        /// column regardless of its name.
        /// </summary>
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

        private Boolean __alarmStatus;
        [Field(FieldAttributeType.COLUMN, 3, "Alarm", SqlDbType.Bit, 1)]
        public Boolean AlarmStatus
        {
            get { return __alarmStatus; }
            set { __alarmStatus = value; }
        }

        private int __interval;
        [Field(FieldAttributeType.COLUMN, 4, "Interval", SqlDbType.Int, 4)]
        public int Interval
        {
            get { return __interval; }
            set { __interval = value; }
        }

        private DateTime __optTime;
        [Field(FieldAttributeType.COLUMN, 5, "OptTime", SqlDbType.DateTime, 8)]
        public DateTime OptTime
        {
            get { return __optTime; }
            set { __optTime = value; }
        }

        private string __doorName;
        [Field(FieldAttributeType.COLUMN, 6, "DoorName", SqlDbType.NVarChar, 100)]
        public string DoorName
        {
            get { return __doorName; }
            set { __doorName = value; }
        }

        private string __labName;
        [Field(FieldAttributeType.COLUMN, 7, "LabName", SqlDbType.NVarChar, 100)]
        public string LabName
        {
            get { return __labName; }
            set { __labName = value; }
        }

        private Guid __labAdminId;
        /// <summary>
        /// The Field name differs from the property name; only position 8 matters for mapping.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 8, "UserID", SqlDbType.UniqueIdentifier, 16)]
        public Guid LabAdminId
        {
            get { return __labAdminId; }
            set { __labAdminId = value; }
        }

        private string __labAdminName;
        [Field(FieldAttributeType.COLUMN, 9, "UserName", SqlDbType.NVarChar, 50)]
        public string LabAdminName
        {
            get { return __labAdminName; }
            set { __labAdminName = value; }
        }

        private string __labAdminLabel;
        [Field(FieldAttributeType.COLUMN, 10, "Label", SqlDbType.NVarChar, 50)]
        public string LabAdminLabel
        {
            get { return __labAdminLabel; }
            set { __labAdminLabel = value; }
        }

        private DateTime __lastOpenDoorTime;
        [Field(FieldAttributeType.COLUMN, 11, "OpenDoorTime", SqlDbType.DateTime, 8)]
        public DateTime LastOpenDoorTime
        {
            get { return __lastOpenDoorTime; }
            set { __lastOpenDoorTime = value; }
        }

        private string __lastOpenDoorUserLabel;
        [Field(FieldAttributeType.COLUMN, 12, "OpenDoorUserLabel", SqlDbType.NVarChar, 50)]
        public string LastOpenDoorUserLabel
        {
            get { return __lastOpenDoorUserLabel; }
            set { __lastOpenDoorUserLabel = value; }
        }

        private string __authorizationFlag;
        /// <summary>
        /// PARAM and COLUMN ordinals are counted separately. This ordinal 1 counts only among PARAM
        /// properties, of which there is one here, so SqlParams has a single slot.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 1, "AuthorizationFlag", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
        public string AuthorizationFlag
        {
            get { return __authorizationFlag; }
            set { __authorizationFlag = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get { return "spGetUnupdatedDoorAlarm"; }
        }

        /// <summary>
        /// Has no FieldAttribute, so every reflection loop skips it and it is never filled from the
        /// database.
        /// </summary>
        private string __adminLabels;
        public string AdminLabels
        {
            get { return __adminLabels; }
            set { __adminLabels = value; }
        }

        public GetUnupdatedDoorAlarm()
        {
            __doorAlarmId = Guid.Empty;
            __doorId = Guid.Empty;
            __alarmStatus = false;
            __interval = 0;
            // SqlDateTime.MinValue is the earliest value SQL Server datetime accepts, and it
            // serves as the default for rows where the column is NULL.
            __optTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            __doorName = "";
            __labName = "";
            __labAdminId = Guid.Empty;
            __labAdminName = "";
            __labAdminLabel = "";
            __lastOpenDoorTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            __lastOpenDoorUserLabel = "";
            __adminLabels = "";
            __authorizationFlag = "";
        }
    }

    #endregion

    #region CheckDoorOpenAuthorization

    /// <summary>
    /// Three inputs and two outputs with ordinals 1 to 5. Result and Remark are copied back into
    /// the object after the procedure runs through Accessor.ExecuteProcedure.
    /// </summary>
    public class CheckDoorOpenAuthorization
    {
        private string __IP;
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public string IP
        {
            get { return __IP; }
            set { __IP = value; }
        }

        private int __card;
        /// <summary>
        /// Card and Door are Int, so their declared size 4 is also what GetSqlTypeLength would
        /// force.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
        public int Card
        {
            get { return __card; }
            set { __card = value; }
        }

        private int __door;
        [Field(FieldAttributeType.PARAM, 3, "Door", SqlDbType.Int, 4, ParameterDirection.Input)]
        public int Door
        {
            get { return __door; }
            set { __door = value; }
        }

        private int __result;
        [Field(FieldAttributeType.PARAM, 4, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
        public int Result
        {
            get { return __result; }
            set { __result = value; }
        }

        private string __remark;
        /// <summary>
        /// NVarChar keeps the declared size 250 for the output, since only four fixed-size types
        /// have their length replaced.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 5, "Remark", SqlDbType.NVarChar, 250, ParameterDirection.Output)]
        public string Remark
        {
            get { return __remark; }
            set { __remark = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get { return "spCheckDoorOpenAuthorization"; }
        }

        public CheckDoorOpenAuthorization() 
        {
            __IP = "";
            __card = 0;
            __door = 0;
            __result = 0;
            __remark = "";
        }
    }

    #endregion
}
