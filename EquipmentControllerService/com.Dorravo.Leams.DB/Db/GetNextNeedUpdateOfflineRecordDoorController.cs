/*
 * Parameter set for the command spGetNextNeedUpdateOfflineRecordDoorController. It has one input,
 * AuthorizationFlag, and five outputs: Result, ControllerID, ControllerType, IP and Name. Each is
 * declared by a PARAM Field attribute with ordinal, name, SqlDbType, size and direction, and
 * DefaultCommand supplies the command name. The caller sets AuthorizationFlag, runs the command
 * and reads the outputs, which hold 0, Guid.Empty and empty strings until filled. Its members
 * match the equipment-controller class beside it; only the command name differs.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetNextNeedUpdateOfflineRecordDoorController
    {
        private string __authorizationFlag;
        private int __result;
        private Guid __controllerId;
        private int __controllerType;
        private string __IP;
        private string __name;

        /// <summary>
        /// AuthorizationFlag is the only input. It is sent as NVarChar with a declared size of 50
        /// characters, and the class does not check its value.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 1, "AuthorizationFlag", SqlDbType.NVarChar, 50,ParameterDirection.Input)]
        public string AuthorizationFlag
        {
            get
            {
                return this.__authorizationFlag;
            }
            set
            {
                this.__authorizationFlag = value;
            }
        }

        /// <summary>
        /// Result is an Int output whose codes this class does not define. Read it together with
        /// ControllerId, which stays Guid.Empty until filled.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 2, "Result", SqlDbType.Int, 4,ParameterDirection.Output)]
        public int Result
        {
            get
            {
                return this.__result;
            }
            set
            {
                this.__result = value;
            }
        }

        [Field(FieldAttributeType.PARAM, 3, "ControllerID", SqlDbType.UniqueIdentifier, 16,ParameterDirection.Output)]
        public Guid ControllerId
        {
            get
            {
                return this.__controllerId;
            }
            set
            {
                this.__controllerId = value;
            }
        }

        [Field(FieldAttributeType.PARAM, 4, "ControllerType", SqlDbType.Int, 4,ParameterDirection.Output)]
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
        /// The IP output is VarChar(20) and the Name output NVarChar(100). Both start as the empty
        /// string rather than null.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 5, "IP", SqlDbType.VarChar, 20,ParameterDirection.Output)]
        public string IP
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

        [Field(FieldAttributeType.PARAM, 6, "Name", SqlDbType.NVarChar, 100,ParameterDirection.Output)]
        public string Name
        {
            get
            {
                return this.__name;
            }
            set
            {
                this.__name = value;
            }
        }

        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get
            {
                return "spGetNextNeedUpdateOfflineRecordDoorController";
            }
        }


        #region  constructor
        public GetNextNeedUpdateOfflineRecordDoorController()
        {
            this.__authorizationFlag = "";
            this.__result = 0;
            this.__controllerId = Guid.Empty;
            this.__controllerType = 0;
            this.__IP = "";
            this.__name = "";
        }
        #endregion

    }
}
