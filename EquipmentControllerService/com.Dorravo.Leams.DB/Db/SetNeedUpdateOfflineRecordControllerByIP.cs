/*
 * Parameter set for the command spSetNeedUpdateOfflineRecordControllerByIp. IP and ControllerType
 * are inputs, while ControllerId and Result are outputs. Each property's PARAM Field attribute
 * gives its ordinal 1 to 4, parameter name, SqlDbType, size and direction, and DefaultCommand
 * names the command. Set both inputs before the call and read the outputs after it. Until filled,
 * ControllerId is Guid.Empty and Result is 0.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Db
{
    public class SetNeedUpdateOfflineRecordControllerByIP
    {
        private string __ip;
        private int __controllerType;
        private Guid __controllerId;
        private int __result;

        /// <summary>
        /// IP is sent as VarChar with a declared size of 20 characters.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public string IP
        {
            get
            {
                return this.__ip;
            }
            set
            {
                this.__ip = value;
            }
        }

        [Field(FieldAttributeType.PARAM, 2, "ControllerType", SqlDbType.Int, 4, ParameterDirection.Input)]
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
        /// The ControllerId parameter is spelled with "Id", whereas the get-next classes spell
        /// their output "ControllerID".
        /// </summary>
        [Field(FieldAttributeType.PARAM, 3, "ControllerId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Output)]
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

        /// <summary>
        /// Result is an Int output whose codes are not defined in this class.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 4, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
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

        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get
            {
                // The string ends in "ByIp" while the class name ends in "ByIP". The string, not
                // the class name, is the command name.
                return "spSetNeedUpdateOfflineRecordControllerByIp";
            }
        }


        #region  constructor
        public SetNeedUpdateOfflineRecordControllerByIP()
        {
            this.__ip = "";
            this.__controllerType = 0;
            this.__controllerId = Guid.Empty;
            this.__result = 0;
        }
        #endregion

    }
}
