/*
 * Holds the ten input parameters and the one output flag of a call to spSaveAppointment.
 * Parameters are numbered 1 to 11 in the order the properties are declared, with the output IsOK
 * last. The backing fields are declared in a different order, which does not affect the numbering.
 * The constructor gives every field a non-null default and uses SqlDateTime.MinValue for both
 * times.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveAppointment
	{
		private string __appointmentId;
		private string __userLabel;
		private string __equipmentLabel;
		private DateTime __startTime;
		private DateTime __endTime;
		private string __projectName;
		private int __projectType;
		private bool __isUseable;
		private bool __isOk;
		private string __whyUnuseable;
		private int __status;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "AppointmentId", SqlDbType.VarChar, 50, ParameterDirection.Input)]
		public string AppointmentId
		{ 
			// AppointmentId is sent as VarChar, so non-Unicode and up to 50 characters, while the
			// user and equipment labels below are NVarChar.
			get { return __appointmentId; }
			set { __appointmentId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "UserLabel", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string UserLabel
		{ 
			get { return __userLabel; }
			set { __userLabel = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 3, "EquipmentLabel", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string EquipmentLabel
		{ 
			get { return __equipmentLabel; }
			set { __equipmentLabel = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 4, "StartTime", SqlDbType.DateTime, 8, ParameterDirection.Input)]
		public DateTime StartTime
		{ 
			// StartTime and EndTime are bound as 8-byte SQL datetime values. A DateTime earlier
			// than 1753 lies outside that range.
			get { return __startTime; }
			set { __startTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 5, "EndTime", SqlDbType.DateTime, 8, ParameterDirection.Input)]
		public DateTime EndTime
		{ 
			get { return __endTime; }
			set { __endTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 6, "ProjectName", SqlDbType.NVarChar, 100, ParameterDirection.Input)]
		public string ProjectName
		{ 
			get { return __projectName; }
			set { __projectName = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 7, "ProjectType", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int ProjectType
		{ 
			// ProjectType and Status are plain ints, and this class defines no named values for
			// either.
			get { return __projectType; }
			set { __projectType = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 8, "IsUseable", SqlDbType.Bit, 1, ParameterDirection.Input)]
		public bool IsUseable
		{ 
			get { return __isUseable; }
			set { __isUseable = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 9, "WhyUnuseable", SqlDbType.NVarChar, 250, ParameterDirection.Input)]
		public string WhyUnuseable
		{ 
			// Reason text of up to 250 characters. Nothing here ties it to IsUseable, so the
			// caller sets the two independently.
			get { return __whyUnuseable; }
			set { __whyUnuseable = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 10, "Status", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int Status
		{ 
			get { return __status; }
			set { __status = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 11, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsOK
		{ 
			// The only output parameter, at position 11 after all the inputs. It reads false from
			// the constructor until a call sets it.
			get { return __isOk; }
			set { __isOk = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spSaveAppointment"; }
		}
//----------------------------------------------------------------------
		public SaveAppointment()
		{
			__appointmentId = "";
			__userLabel = "";
			__equipmentLabel = "";
			// 1 January 1753 is the lowest SQL datetime. It keeps both time defaults within the
			// range of the DateTime parameters.
			__startTime = SqlDateTime.MinValue.Value;
			__endTime = SqlDateTime.MinValue.Value;
			__projectName = "";
			__projectType = 0;
			__isUseable = false;
			__isOk = false;
			__whyUnuseable = "";
			__status = 0;
		}
//----------------------------------------------------------------------
	}
}
