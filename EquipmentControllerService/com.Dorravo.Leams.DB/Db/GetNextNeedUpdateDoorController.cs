/*
 * Maps spGetNextNeedUpdateDoorController. It takes one input string, AuthorizationFlag, and
 * returns an integer Result, a ControllerID Guid, an integer ControllerType, the controller's IP
 * and its Name. Its parameter list has the same names, types, sizes and ordinals as
 * GetNextNeedUpdateController and GetNextNeedUpdateEquipmentController. Only the class name and
 * the command string differ.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetNextNeedUpdateDoorController
	{
		private string __authorizationFlag;
		private int __result;
		private System.Guid __controllerId;
		private int __controllerType;
		private string __IP;
		private string __name;

		/// <summary>
		/// AuthorizationFlag is the only input. At ordinal 1 it comes before all five outputs.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 1, "AuthorizationFlag",	System.Data.SqlDbType.NVarChar,	50,	System.Data.ParameterDirection.Input)]
		public string AuthorizationFlag
		{
			get {return __authorizationFlag;}
			set {__authorizationFlag = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "Result",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int Result
		{
			get {return __result;}
			set {__result = value;}
		}

		[Field(FieldAttributeType.PARAM, 3, "ControllerID",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Output)]
		public Guid ControllerId
		{
			get {return __controllerId;}
			set {__controllerId = value;}
		}

		[Field(FieldAttributeType.PARAM, 4, "ControllerType",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int ControllerType
		{
			get {return __controllerType;}
			set {__controllerType = value;}
		}

		/// <summary>
		/// IP is returned as an output here, declared as VarChar with size 20, the same as in the
		/// IP-input classes.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 5, "IP",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Output)]
		public string IP
		{
			get {return __IP;}
			set {__IP = value;}
		}

		[Field(FieldAttributeType.PARAM, 6, "Name",	System.Data.SqlDbType.NVarChar,	100,	System.Data.ParameterDirection.Output)]
		public string Name
		{
			get {return __name;}
			set {__name = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetNextNeedUpdateDoorController";}
		}

		public GetNextNeedUpdateDoorController()
		{
			__authorizationFlag = "";
			__result = 0;
			__controllerId = Guid.Empty;
			__controllerType = 0;
			__IP = "";
			__name = "";
		}
	}
}
