/*
 * Holds a call to spSaveProject with seven inputs and three outputs. The inputs are IP, card,
 * project Guid, project name and type, operation Guid and appointment ID. The outputs are IsOK,
 * UserName and LogonTime, at positions 8 to 10. Unlike SaveOfflineProject, the procedure returns
 * the logon time rather than receiving it, and the user name comes back with it. The constructor
 * sets every field, outputs included, to a non-null default.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveProject
	{
		private string __IP;
		private int __card;
		private Guid __projectId;
		private string __projectName;
		private int __projectType;
		private Guid __operationId;
		private string __appointmentId;
		private bool __isOK;
		private string __userName;
		private DateTime __operationTime;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
		public string IP
		{ 
			get { return __IP; }
			set { __IP = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int Card
		{ 
			get { return __card; }
			set { __card = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 3, "ProjectID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid ProjectId
		{ 
			get { return __projectId; }
			set { __projectId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 4, "ProjectName", SqlDbType.NVarChar, 100, ParameterDirection.Input)]
		public string ProjectName
		{ 
			get { return __projectName; }
			set { __projectName = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 5, "ProjectType", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int ProjectType
		{ 
			get { return __projectType; }
			set { __projectType = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 6, "OperationID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid OperationId
		{ 
			get { return __operationId; }
			set { __operationId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 7, "AppointmentId", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string AppointmentId
		{ 
			// Bound as NVarChar 50, the same as in SaveOfflineProject.
			get { return __appointmentId; }
			set { __appointmentId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 8, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsOK
		{ 
			// Outputs start at position 8, after all seven inputs. Each reads its constructor
			// default until the call writes it.
			get { return __isOK; }
			set { __isOK = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 9, "UserName", SqlDbType.NVarChar, 50, ParameterDirection.Output)]
		public string UserName
		{ 
			// Output user name of up to 50 characters; it is the empty string before the call.
			get { return __userName; }
			set { __userName = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 10, "LogonTime", SqlDbType.DateTime, 8, ParameterDirection.Output)]
		public DateTime LogonTime
		{ 
			// Named LogonTime and backed by __operationTime, but declared Output, so the procedure
			// supplies this time rather than the caller.
			get { return __operationTime; }
			set { __operationTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spSaveProject"; }
		}
//----------------------------------------------------------------------
		public SaveProject()
		{
			__IP = "";
			__card = 0;
			__projectId = Guid.Empty;
			__projectName = "";
			__projectType = 0;
			__operationId = Guid.Empty;
			__appointmentId = "";
			__isOK = false;
			__userName = "";
			// 1 January 1753, the SQL datetime minimum, stands as the logon time until the output
			// is set.
			__operationTime = SqlDateTime.MinValue.Value;
		}
//----------------------------------------------------------------------
	}
}
