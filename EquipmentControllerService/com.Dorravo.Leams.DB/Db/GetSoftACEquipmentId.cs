/*
 * Holds one result column, an EquipmentID Guid that starts at Guid.Empty. The class declares
 * neither parameters nor a command.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetSoftACEquipmentId
	{
		private System.Guid __equipmentId;

		[Field(FieldAttributeType.COLUMN, 1, "EquipmentID",	System.Data.SqlDbType.UniqueIdentifier, 16)]
		public Guid EquipmentId
		{
			get {return __equipmentId;}
			set {__equipmentId = value;}
		}

		public GetSoftACEquipmentId()
		{
			__equipmentId = Guid.Empty;
		}
	}
}
