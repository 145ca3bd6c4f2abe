/*
 * Holds the two parameters of the delete command whose name DefaultCommand returns:
 * LabOrganizationId is sent as an input uniqueidentifier and Result is an int output. Each Field
 * attribute records the parameter's position, name, SQL type, byte size and direction.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
    public class DeleteLabOrganization
    {
        private Guid __labOrganizationId;
        [Field(FieldAttributeType.PARAM, 1, "LabOrganizationID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
        public Guid LabOrganizationId
        {
            get { return __labOrganizationId; }
            set { __labOrganizationId = value; }
        }

        private Int32 __result;
        /// <summary>
        /// Marked ParameterDirection.Output, so Result is meant to be read once the command has run
        /// rather than supplied to it.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 2, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
        public Int32 Result
        {
            get { return __result; }
            set { __result = value; }
        }

        [Field(FieldAttributeType.COMMAND)]
        public String DefaultCommand
        {
            get { return "spDeleteLabOrganization"; }
        }

        /// <summary>
        /// Both values start at their zero defaults, Guid.Empty and 0.
        /// </summary>
        public DeleteLabOrganization()
        {
            __labOrganizationId = Guid.Empty;
            __result = 0;
        }
    }
}
