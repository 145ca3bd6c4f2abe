/*
 * Carries one call to spIsAdminEquipmentAccess: an equipment access Guid goes in, and a bit flag
 * comes back through an output parameter. Both fields start at Guid.Empty and false.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class IsAdminEquipmentAccess
	{
		private Guid __equipmentAccessId;
		private bool __isAdmin;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "EquipmentAccessID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid EquipmentAccessId
		{ 
			get { return __equipmentAccessId; }
			set { __equipmentAccessId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "IsAdmin", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsAdmin
		{ 
			// Output bit set by the procedure. Because the constructor sets false, an instance
			// whose call never ran reads as not admin.
			get { return __isAdmin; }
			set { __isAdmin = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spIsAdminEquipmentAccess"; }
		}
//----------------------------------------------------------------------
		public IsAdminEquipmentAccess()
		{
			__equipmentAccessId = Guid.Empty;
			__isAdmin = false;
		}
//----------------------------------------------------------------------
	}
}
