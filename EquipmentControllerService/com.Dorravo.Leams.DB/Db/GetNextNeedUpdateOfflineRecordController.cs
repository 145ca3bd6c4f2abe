/*
 * Holds the parameters of the command whose name DefaultCommand returns. It has one input,
 * AuthorizationFlag, and five outputs: an int Result plus the ControllerID, ControllerType, IP and
 * Name of a controller. With no COLUMN properties, the answer comes back only through these output
 * parameters, so each call yields one set of controller values. Ordinals run 1 to 6 in declaration
 * order.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetNextNeedUpdateOfflineRecordController
    {
        private String __authorizationFlag;
        [Field(FieldAttributeType.PARAM, 1, "AuthorizationFlag", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
        public String AuthorizationFlag
        {
            get { return __authorizationFlag; }
            set { __authorizationFlag = value; }
        }

        private Int32 __result;
        /// <summary>
        /// Result is an output like the controller fields, so all five are set by the command and
        /// only AuthorizationFlag needs filling before the call.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 2, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
        public Int32 Result
        {
            get { return __result; }
            set { __result = value; }
        }

        private Guid __controllerId;
        [Field(FieldAttributeType.PARAM, 3, "ControllerID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Output)]
        public Guid ControllerId
        {
            get { return __controllerId; }
            set { __controllerId = value; }
        }

        private Int32 __controllerType;
        [Field(FieldAttributeType.PARAM, 4, "ControllerType", SqlDbType.Int, 4, ParameterDirection.Output)]
        public Int32 ControllerType
        {
            get { return __controllerType; }
            set { __controllerType = value; }
        }

        private String __IP;
        /// <summary>
        /// For output text parameters the size sets how much can come back: up to 20 characters for
        /// IP and 100 for Name.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 5, "IP", SqlDbType.VarChar, 20, ParameterDirection.Output)]
        public String IP
        {
            get { return __IP; }
            set { __IP = value; }
        }

        private String __name;
        [Field(FieldAttributeType.PARAM, 6, "Name", SqlDbType.NVarChar, 100, ParameterDirection.Output)]
        public String Name
        {
            get { return __name; }
            set { __name = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spGetNextNeedUpdateOfflineRecordController"; }
        }

        public GetNextNeedUpdateOfflineRecordController()
        {
            __authorizationFlag = "";
            __result = 0;
            __controllerId = Guid.Empty;
            __controllerType = 0;
            __IP = "";
            __name = "";
        }
    }
}
