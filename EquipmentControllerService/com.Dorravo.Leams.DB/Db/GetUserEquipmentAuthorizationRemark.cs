/*
 * Carries one call to spGetUserEquipmentAuthorizationRemark. The caller sets EquipmentAccessId as
 * the input, and Remark is bound as an output parameter filled by the procedure.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetUserEquipmentAuthorizationRemark
	{
		private Guid __equipmentAccessId;
		private string __remark;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "EquipmentAccessID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid EquipmentAccessId
		{ 
			get { return __equipmentAccessId; }
			set { __equipmentAccessId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "Remark", SqlDbType.NVarChar, 250, ParameterDirection.Output)]
		public string Remark
		{ 
			// Output NVarChar of up to 250 characters. Before any call it holds the empty string
			// set by the constructor.
			get { return __remark; }
			set { __remark = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spGetUserEquipmentAuthorizationRemark"; }
		}
//----------------------------------------------------------------------
		public GetUserEquipmentAuthorizationRemark()
		{
			__equipmentAccessId = Guid.Empty;
			__remark = "";
		}
//----------------------------------------------------------------------
	}
}
