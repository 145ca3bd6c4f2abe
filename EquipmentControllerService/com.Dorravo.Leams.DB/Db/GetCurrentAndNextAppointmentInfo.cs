/*
 * Carries the parameters of spGetCurrentAndNextAppointmentInfo. The only input is OperationId. Six
 * outputs describe a current appointment's begin and end times, a next appointment's user name and
 * begin and end times, and an integer Result. Each property's Field attribute gives its parameter
 * name, SQL type, size and direction, and every date is declared as SqlDbType.DateTime with size
 * 8.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetCurrentAndNextAppointmentInfo
	{
		private System.Guid __operationId;
		private System.DateTime __currentAppointmentBeginTime;
		private System.DateTime __currentAppointmentEndTime;
		private string __nextAppointmentUserName;
		private System.DateTime __nextAppointmentBeginTime;
		private System.DateTime __nextAppointmentEndTime;
		private int __result;

		[Field(FieldAttributeType.PARAM, 1, "OperationID",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Input)]
		public Guid OperationId
		{
			get {return __operationId;}
			set {__operationId = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "CurrentAppointmentBeginTime",	System.Data.SqlDbType.DateTime,	8,	System.Data.ParameterDirection.Output)]
		public DateTime CurrentAppointmentBeginTime
		{
			get {return __currentAppointmentBeginTime;}
			set {__currentAppointmentBeginTime = value;}
		}

		[Field(FieldAttributeType.PARAM, 3, "CurrentAppointmentEndTime",	System.Data.SqlDbType.DateTime,	8,	System.Data.ParameterDirection.Output)]
		public DateTime CurrentAppointmentEndTime
		{
			get {return __currentAppointmentEndTime;}
			set {__currentAppointmentEndTime = value;}
		}

		[Field(FieldAttributeType.PARAM, 4, "NextAppointmentUserName",	System.Data.SqlDbType.NVarChar,	50,	System.Data.ParameterDirection.Output)]
		public string NextAppointmentUserName
		{
			get {return __nextAppointmentUserName;}
			set {__nextAppointmentUserName = value;}
		}

		[Field(FieldAttributeType.PARAM, 5, "NextAppointmentBeginTime",	System.Data.SqlDbType.DateTime,	8,	System.Data.ParameterDirection.Output)]
		public DateTime NextAppointmentBeginTime
		{
			get {return __nextAppointmentBeginTime;}
			set {__nextAppointmentBeginTime = value;}
		}

		[Field(FieldAttributeType.PARAM, 6, "NextAppointmentEndTime",	System.Data.SqlDbType.DateTime,	8,	System.Data.ParameterDirection.Output)]
		public DateTime NextAppointmentEndTime
		{
			get {return __nextAppointmentEndTime;}
			set {__nextAppointmentEndTime = value;}
		}

		/// <summary>
		/// Result is the last parameter, at ordinal 7. Its values are set by the stored procedure,
		/// and this class does not interpret them.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 7, "Result",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int Result
		{
			get {return __result;}
			set {__result = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetCurrentAndNextAppointmentInfo";}
		}

		public GetCurrentAndNextAppointmentInfo()
		{
			__operationId = Guid.Empty;
			// The date fields start at SqlDateTime.MinValue, the earliest value SQL Server's
			// datetime type accepts. DateTime.MinValue lies before that range, so using it as the
			// default would give a value the declared DateTime parameter type cannot hold.
			__currentAppointmentBeginTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			__currentAppointmentEndTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			// The next user's name starts as an empty string rather than null, like the other text
			// defaults in this layer.
			__nextAppointmentUserName = "";
			__nextAppointmentBeginTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			__nextAppointmentEndTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			__result = 0;
		}
	}
}
