/*
 * Describes one row returned by spGetUnupdatedOpenOperation, plus the single input parameter that
 * call takes. It follows the layout of GetUnupdatedEquipmentAccess but has one OperationTime and
 * no project, feedback or sample columns. The seven COLUMN properties are numbered 1 to 7, and the
 * PARAM property AuthorizationFlag is numbered 1 on its own. The constructor sets every field to a
 * non-null default.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetUnupdatedOpenOperation
	{
		private Guid __powerOperationId;
		private string __userLabel;
		private string __equipmentLabel;
		private DateTime __operationTime;
		private string __appointmentId;
		private bool __lebsUpdated;
		private string __lebsUsedRecordId;
		private string __authorizationFlag;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 1, "PowerOperationID", SqlDbType.UniqueIdentifier, 16)]
		public Guid PowerOperationId
		{ 
			// The key column here is PowerOperationID, a 16-byte UniqueIdentifier holding the full
			// Guid.
			get { return __powerOperationId; }
			set { __powerOperationId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 2, "UserLabel", SqlDbType.NVarChar, 50)]
		public string UserLabel
		{ 
			get { return __userLabel; }
			set { __userLabel = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 3, "EquipmentLabel", SqlDbType.NVarChar, 50)]
		public string EquipmentLabel
		{ 
			get { return __equipmentLabel; }
			set { __equipmentLabel = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 4, "OperationTime", SqlDbType.DateTime, 8)]
		public DateTime OperationTime
		{ 
			get { return __operationTime; }
			set { __operationTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 5, "AppointmentId", SqlDbType.VarChar, 50)]
		public string AppointmentId
		{ 
			// AppointmentId is a VarChar column, so it holds non-Unicode text of up to 50
			// characters, while the label columns are NVarChar.
			get { return __appointmentId; }
			set { __appointmentId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 6, "LebsUpdated", SqlDbType.Bit, 1)]
		public bool LebsUpdated
		{ 
			get { return __lebsUpdated; }
			set { __lebsUpdated = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 7, "LebsUsedRecordID", SqlDbType.VarChar, 50)]
		public string LebsUsedRecordId
		{ 
			get { return __lebsUsedRecordId; }
			set { __lebsUsedRecordId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "AuthorizationFlag", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string AuthorizationFlag
		{ 
			// Input parameter of the call, not a result column. Its position 1 is counted apart
			// from the column positions 1 to 7.
			get { return __authorizationFlag; }
			set { __authorizationFlag = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spGetUnupdatedOpenOperation"; }
		}
//----------------------------------------------------------------------
		public GetUnupdatedOpenOperation()
		{
			__powerOperationId = Guid.Empty;
			__userLabel = "";
			__equipmentLabel = "";
			// SqlDateTime.MinValue.Value (1 January 1753) keeps the default inside the SQL
			// datetime range, which DateTime.MinValue would fall below.
			__operationTime = SqlDateTime.MinValue.Value;
			__appointmentId = "";
			__lebsUpdated = false;
			__lebsUsedRecordId = "";
			__authorizationFlag = "";
		}
//----------------------------------------------------------------------
	}
}
