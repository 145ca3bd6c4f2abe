/*
 * Holds the parameters of the alarm-saving command whose name DefaultCommand returns. IP, Door,
 * AlarmStatus and Interval go in as inputs at ordinals 1 to 4, and the bit IsOK comes back as the
 * single output at ordinal 5.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
    public class SaveDoorStatusAlarm
    {
        private String __IP;
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public String IP
        {
            get { return __IP; }
            set { __IP = value; }
        }

        private Int32 __door;
        [Field(FieldAttributeType.PARAM, 2, "Door", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 Door
        {
            get { return __door; }
            set { __door = value; }
        }

        private Int32 __alarmStatus;
        /// <summary>
        /// AlarmStatus and Interval are raw ints, and this class sets no unit or allowed values for
        /// them.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 3, "AlarmStatus", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 AlarmStatus
        {
            get { return __alarmStatus; }
            set { __alarmStatus = value; }
        }

        private Int32 __interval;
        [Field(FieldAttributeType.PARAM, 4, "Interval", SqlDbType.Int, 4, ParameterDirection.Input)]
        public Int32 Interval
        {
            get { return __interval; }
            set { __interval = value; }
        }

        private Boolean __isOK;
        /// <summary>
        /// As an Output parameter, IsOK is filled by the command; the false from the constructor
        /// only holds its place until then.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 5, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
        public Boolean IsOK
        {
            get { return __isOK; }
            set { __isOK = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spSaveDoorStatusAlarm"; }
        }

        public SaveDoorStatusAlarm()
        {
            __IP = "";
            __door = 0;
            __alarmStatus = 0;
            __interval = 0;
            __isOK = false;
        }
    }
}
