/*
 * Maps spGetNeedUpdateControllerByIP, which has two inputs, an IP string and an integer
 * ControllerType, and two outputs, an integer Result and a ControllerID Guid. Here the controller
 * type is an input that the caller sets. In the GetNextNeedUpdate classes the controller type and
 * the IP are returned as outputs.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetNeedUpdateControllerByIP
	{
		private string __IP;
		private int __controllerType;
		private int __result;
		private System.Guid __controllerId;

		[Field(FieldAttributeType.PARAM, 1, "IP",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Input)]
		public string IP
		{
			get {return __IP;}
			set {__IP = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "ControllerType",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int ControllerType
		{
			get {return __controllerType;}
			set {__controllerType = value;}
		}

		/// <summary>
		/// The outputs begin at ordinal 3, after the two inputs.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 3, "Result",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int Result
		{
			get {return __result;}
			set {__result = value;}
		}

		[Field(FieldAttributeType.PARAM, 4, "ControllerID",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Output)]
		public Guid ControllerId
		{
			get {return __controllerId;}
			set {__controllerId = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetNeedUpdateControllerByIP";}
		}

		/// <summary>
		/// Every field starts at an empty string, zero or Guid.Empty, so unset inputs hold defined
		/// values rather than null.
		/// </summary>
		public GetNeedUpdateControllerByIP()
		{
			__IP = "";
			__controllerType = 0;
			__result = 0;
			__controllerId = Guid.Empty;
		}
	}
}
