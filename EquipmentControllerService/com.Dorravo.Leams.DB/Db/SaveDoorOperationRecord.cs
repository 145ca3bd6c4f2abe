/*
 * Holds the parameters of the save command whose name DefaultCommand returns. Six inputs describe
 * one door event: the IP, the Card, the Door number, DoorStatus, WhichReader and the operation
 * time. The bit IsOK is the only output. Ordinals 1 to 7 follow declaration order.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
    public class SaveDoorOperationRecord
    {
        private String __IP;
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public String IP
        {
            get { return __IP; }
            set { __IP = value; }
        }

        private Int32 __card;
        [Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 Card
        {
            get { return __card; }
            set { __card = value; }
        }

        private Int32 __door;
        [Field(FieldAttributeType.PARAM, 3, "Door", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 Door
        {
            get { return __door; }
            set { __door = value; }
        }

        private Int32 __doorStatus;
        [Field(FieldAttributeType.PARAM, 4, "DoorStatus", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 DoorStatus
        {
            get { return __doorStatus; }
            set { __doorStatus = value; }
        }

        private Int32 __reader;
        [Field(FieldAttributeType.PARAM, 5, "WhichReader", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 WhichReader
        {
            get { return __reader; }
            set { __reader = value; }
        }

        private DateTime __operationTime;
        /// <summary>
        /// The attribute names this parameter OpeTime while the property is OperationTime, so
        /// search by both names when tracing it.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 6, "OpeTime", SqlDbType.DateTime, 8, ParameterDirection.Input)]
        public DateTime OperationTime
        {
            get { return __operationTime; }
            set { __operationTime = value; }
        }

        private Boolean __isOK;
        /// <summary>
        /// IsOK is an Output parameter, so its value comes from the command; the false set by the
        /// constructor is only a starting value.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 7, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
        public Boolean IsOK
        {
            get { return __isOK; }
            set { __isOK = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spSaveDoorOperationRecord"; }
        }

        /// <summary>
        /// WhichReader is not assigned here and keeps the int default 0. OperationTime starts at
        /// the SQL Server datetime minimum, so it stays within the range of SqlDbType.DateTime.
        /// </summary>
        public SaveDoorOperationRecord()
        {
            __IP = "";
            __card = 0;
            __door = 0;
            __doorStatus = 0;
            __operationTime = SqlDateTime.MinValue.Value;
            __isOK = false;
        }
    }
}
