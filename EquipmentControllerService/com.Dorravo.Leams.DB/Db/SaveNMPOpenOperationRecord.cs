/*
 * Holds the five input parameters of the command whose name DefaultCommand returns: four
 * uniqueidentifiers, NMPId, NMPEquipmentId, UserId and NMPEquipmentOperationId, plus a text
 * AppointmentId. No parameter is marked Output, so nothing comes back through this object's
 * properties.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
    public class SaveNMPOpenOperationRecord
    {
        private Guid __nmpId;
        [Field(FieldAttributeType.PARAM, 1, "NMPId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid NMPId
        {
            get { return __nmpId; }
            set { __nmpId = value; }
        }

        private Guid __nmpEquipmentId;
        [Field(FieldAttributeType.PARAM, 2, "NMPEquipmentId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid NMPEquipmentId
        {
            get { return __nmpEquipmentId; }
            set { __nmpEquipmentId = value; }
        }

        private Guid __userId;
        [Field(FieldAttributeType.PARAM, 3, "UserId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid UserId
        {
            get { return __userId; }
            set { __userId = value; }
        }

        private Guid __nmpEquipmentOperationId;
        [Field(FieldAttributeType.PARAM, 4, "NMPEquipmentOperationId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid NMPEquipmentOperationId
        {
            get { return __nmpEquipmentOperationId; }
            set { __nmpEquipmentOperationId = value; }
        }

        private String __appointmentId;
        /// <summary>
        /// AppointmentId is VarChar text of up to 50 characters rather than a uniqueidentifier like
        /// the other four, and VarChar holds only non-Unicode text.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 5, "AppointmentId", SqlDbType.VarChar, 50, ParameterDirection.Input)]
        public String AppointmentId
        {
            get { return __appointmentId; }
            set { __appointmentId = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spSaveNMPOpenOperationRecord"; }
        }

        /// <summary>
        /// All four IDs start at Guid.Empty and AppointmentId at an empty string, so no property is
        /// null on a new instance.
        /// </summary>
        public SaveNMPOpenOperationRecord()
        {
            __nmpId = Guid.Empty;
            __nmpEquipmentId = Guid.Empty;
            __userId = Guid.Empty;
            __nmpEquipmentOperationId = Guid.Empty;
            __appointmentId = "";
        }
    }
}
