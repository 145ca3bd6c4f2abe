/*
 * Carries the inputs and outputs of one call to the stored procedure
 * spCheckOpenAuthorizationAndGetLastProject. Each property is tagged by a Field attribute that
 * gives its parameter name, SQL type, size and direction. A caller fills in IP, Card and
 * AnticipatingMinutes as inputs. The other eight properties are declared as output parameters: a
 * result code, a remark, a user name and details of a project and appointment. Until something
 * sets them, every property holds the constructor's default.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class CheckOpenAuthorizationAndGetLastProject
	{
		private string __IP;
		private int __card;
		private int __anticipatingMinutes;
		private int __result;
		private string __userName;
		private bool __hasProject;
		private System.Guid __projectId;
		private string __projectName;
		private int __projectType;
		private string __appointmentId;
		private string __remark;

		[Field(FieldAttributeType.PARAM, 1, "IP",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Input)]
		public string IP
		{
			get {return __IP;}
			set {__IP = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "Card",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int Card
		{
			get {return __card;}
			set {__card = value;}
		}

		/// <summary>
		/// AnticipatingMinutes is the last of the three inputs, at ordinal 3. It is a plain Int, so
		/// a caller must supply the count as whole minutes.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 3, "anticipatingMinutes",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int AnticipatingMinutes
		{
			get {return __anticipatingMinutes;}
			set {__anticipatingMinutes = value;}
		}

		/// <summary>
		/// Output parameters start here at ordinal 4. The integer Result carries whatever code the
		/// stored procedure assigns, and this class gives those values no meaning.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 4, "Result",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int Result
		{
			get {return __result;}
			set {__result = value;}
		}

		/// <summary>
		/// Remark is Unicode text with size 250, wider than the other text outputs, UserName at 50
		/// and ProjectName at 100.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 5, "Remark",	System.Data.SqlDbType.NVarChar,	250,	System.Data.ParameterDirection.Output)]
		public string Remark
		{
			get {return __remark;}
			set {__remark = value;}
		}

		[Field(FieldAttributeType.PARAM, 6, "UserName",	System.Data.SqlDbType.NVarChar,	50,	System.Data.ParameterDirection.Output)]
		public string UserName
		{
			get {return __userName;}
			set {__userName = value;}
		}

		[Field(FieldAttributeType.PARAM, 7, "HasProject",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Output)]
		public bool HasProject
		{
			get {return __hasProject;}
			set {__hasProject = value;}
		}

		[Field(FieldAttributeType.PARAM, 8, "ProjectID",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Output)]
		public Guid ProjectId
		{
			get {return __projectId;}
			set {__projectId = value;}
		}

		[Field(FieldAttributeType.PARAM, 9, "ProjectName",	System.Data.SqlDbType.NVarChar,	100,	System.Data.ParameterDirection.Output)]
		public string ProjectName
		{
			get {return __projectName;}
			set {__projectName = value;}
		}

		[Field(FieldAttributeType.PARAM, 10, "ProjectType",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int ProjectType
		{
			get {return __projectType;}
			set {__projectType = value;}
		}

		/// <summary>
		/// AppointmentID is declared VarChar and held as a string, unlike ProjectID, which is a
		/// UniqueIdentifier held as a Guid.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 11, "AppointmentID",	System.Data.SqlDbType.VarChar,	50,	System.Data.ParameterDirection.Output)]
		public string AppointmentId
		{
			get {return __appointmentId;}
			set {__appointmentId = value;}
		}

		/// <summary>
		/// The COMMAND-tagged property names the stored procedure. It is read-only and takes no
		/// ordinal, type or direction, unlike the PARAM entries.
		/// </summary>
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spCheckOpenAuthorizationAndGetLastProject";}
		}

		/// <summary>
		/// Strings start as empty strings rather than null and numbers start at 0, so reading any
		/// property before it is set yields a defined value.
		/// </summary>
		public CheckOpenAuthorizationAndGetLastProject()
		{
			__IP = "";
			__card = 0;
			__anticipatingMinutes = 0;
			__result = 0;
			__userName = "";
			__hasProject = false;
			__projectId = Guid.Empty;
			__projectName = "";
			__projectType = 0;
			__appointmentId = "";
			__remark = "";
		}
	}
}
