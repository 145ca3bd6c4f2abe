/*
 * Holds a call to spSaveSoftOpenRecode. It takes three Guids (operation, equipment and user) plus
 * an appointment ID, and returns a success bit through the output IsOk at position 5. Unlike the
 * label-based classes, it identifies the user and the equipment by Guid. The constructor starts
 * all three Guids at Guid.Empty.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveSoftOpenRecode
	{
		private Guid __operationId;
		private Guid __equipmentId;
		private Guid __userId;
		private string __appointmentId;
		private bool __isOk;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "OperationId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid OperationId
		{ 
			// The caller supplies all three Guids; none is generated here.
			get { return __operationId; }
			set { __operationId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "EquipmentId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid EquipmentId
		{ 
			get { return __equipmentId; }
			set { __equipmentId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 3, "UserId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid UserId
		{ 
			get { return __userId; }
			set { __userId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 4, "AppointmentId", SqlDbType.VarChar, 50, ParameterDirection.Input)]
		public string AppointmentId
		{ 
			// AppointmentId is bound as non-Unicode VarChar of up to 50 characters.
			get { return __appointmentId; }
			set { __appointmentId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 5, "IsOk", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsOk
		{ 
			// Output bit that stays false from the constructor until the call writes it.
			get { return __isOk; }
			set { __isOk = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spSaveSoftOpenRecode"; }
		}
//----------------------------------------------------------------------
		public SaveSoftOpenRecode()
		{
			__operationId = Guid.Empty;
			__equipmentId = Guid.Empty;
			__userId = Guid.Empty;
			__appointmentId = "";
			__isOk = false;
		}
//----------------------------------------------------------------------
	}
}
