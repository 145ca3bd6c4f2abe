/*
 * Describes one row of the result set from spGetUnupdatedEquipmentAccess, together with the one
 * input parameter that call takes. The thirteen COLUMN properties are numbered 1 to 13, and each
 * names the result column it maps to. AuthorizationFlag is the only PARAM property and starts its
 * own numbering at 1, so column positions and parameter positions are counted separately. The
 * constructor gives every field a non-null default.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetUnupdatedEquipmentAccess
	{
		private Guid __equipmentAccessId;
		private string __userLabel;
		private string __equipmentLabel;
		private DateTime __openTime;
		private DateTime __closeTime;
		private string __appointmentId;
		private bool __lebsUpdated;
		private string __lebsUsedRecordId;
		private string __projectName;
		private int __feedbackStatus;
		private string __feedbackComments;
		private bool __isSample;
		private int __sampleNum;
		private string __authorizationFlag;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 1, "EquipmentAccessID", SqlDbType.UniqueIdentifier, 16)]
		public Guid EquipmentAccessId
		{ 
			// A UniqueIdentifier of size 16 matches the 16 bytes of a Guid.
			get { return __equipmentAccessId; }
			set { __equipmentAccessId = value; }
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
		[Field(FieldAttributeType.COLUMN, 4, "OpenTime", SqlDbType.DateTime, 8)]
		public DateTime OpenTime
		{ 
			// OpenTime and CloseTime are bound as 8-byte SQL datetime values, whose range is
			// narrower than DateTime's. See the constructor defaults.
			get { return __openTime; }
			set { __openTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 5, "CloseTime", SqlDbType.DateTime, 8)]
		public DateTime CloseTime
		{ 
			get { return __closeTime; }
			set { __closeTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 6, "AppointmentId", SqlDbType.VarChar, 50)]
		public string AppointmentId
		{ 
			get { return __appointmentId; }
			set { __appointmentId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 7, "LebsUpdated", SqlDbType.Bit, 1)]
		public bool LebsUpdated
		{ 
			get { return __lebsUpdated; }
			set { __lebsUpdated = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 8, "LebsUsedRecordID", SqlDbType.VarChar, 50)]
		public string LebsUsedRecordId
		{ 
			get { return __lebsUsedRecordId; }
			set { __lebsUsedRecordId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 9, "ProjectName", SqlDbType.NVarChar, 100)]
		public string ProjectName
		{ 
			get { return __projectName; }
			set { __projectName = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 10, "Status", SqlDbType.Int, 4)]
		public int FeedbackStatus
		{ 
			// Read from the result column named Status, not FeedbackStatus. A renamed column in
			// the procedure must be matched in this attribute string.
			get { return __feedbackStatus; }
			set { __feedbackStatus = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 11, "Comments", SqlDbType.NVarChar, 100)]
		public string FeedbackComments
		{ 
			// Read from the column named Comments, an NVarChar of up to 100 characters.
			get { return __feedbackComments; }
			set { __feedbackComments = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 12, "IsSample", SqlDbType.Bit, 1)]
		public bool IsSample
		{ 
			get { return __isSample; }
			set { __isSample = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 13, "SampleNum", SqlDbType.Int, 4)]
		public int SampleNum
		{ 
			get { return __sampleNum; }
			set { __sampleNum = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "AuthorizationFlag", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string AuthorizationFlag
		{ 
			// This is an input parameter of the call, not a result column. Its position 1 is
			// counted apart from the column positions 1 to 13.
			get { return __authorizationFlag; }
			set { __authorizationFlag = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			// Read-only procedure name marked by the COMMAND attribute. With no setter, every
			// instance reports the same name.
			get { return "spGetUnupdatedEquipmentAccess"; }
		}
//----------------------------------------------------------------------
		public GetUnupdatedEquipmentAccess()
		{
			__equipmentAccessId = Guid.Empty;
			__userLabel = "";
			__equipmentLabel = "";
			// SqlDateTime.MinValue is 1 January 1753, the earliest value a SQL datetime holds.
			// DateTime.MinValue (year 1) would fall outside the range of the DateTime type
			// declared above, so both time defaults use this value instead.
			__openTime = SqlDateTime.MinValue.Value;
			__closeTime = SqlDateTime.MinValue.Value;
			__appointmentId = "";
			__lebsUpdated = false;
			__lebsUsedRecordId = "";
			__projectName = "";
			__feedbackStatus = 0;
			__feedbackComments = "";
			__isSample = false;
			__sampleNum = 0;
			__authorizationFlag = "";
		}
//----------------------------------------------------------------------
	}
}
