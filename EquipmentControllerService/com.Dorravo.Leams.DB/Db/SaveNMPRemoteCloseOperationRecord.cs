/*
 * Holds the two input parameters, NMPEquipmentId and UserId, of the command whose name
 * DefaultCommand returns. With no output parameter, nothing comes back through this object.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
    public class SaveNMPRemoteCloseOperationRecord
    {
        private Guid __nmpEquipmentId;
        /// <summary>
        /// Unlike SaveNMPOpenOperationRecord, this command takes no NMPId, operation ID or
        /// AppointmentId, only the equipment and the user.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 1, "NMPEquipmentId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid NMPEquipmentId
        {
            get { return __nmpEquipmentId; }
            set { __nmpEquipmentId = value; }
        }

        private Guid __userId;
        [Field(FieldAttributeType.PARAM, 2, "UserId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid UserId
        {
            get { return __userId; }
            set { __userId = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spSaveNMPRemoteCloseOperationRecord"; }
        }

        /// <summary>
        /// Both IDs start at Guid.Empty.
        /// </summary>
        public SaveNMPRemoteCloseOperationRecord()
        {
            __nmpEquipmentId = Guid.Empty;
            __userId = Guid.Empty;
        }
    }
}
