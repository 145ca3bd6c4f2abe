/*
 * Maps spGetEquipmentIDFromIP. The caller supplies an IP string, and two outputs return an
 * equipment Guid and an IsOK bit.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetEquipmentIdFromIP
	{
	
		private string __IP;
		private System.Guid __equipmentId;
		private bool __isOK;

		[Field(FieldAttributeType.PARAM, 1, "IP",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Input)]
		public string IP
		{
			get {return __IP;}
			set {__IP = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "EquipmentID",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Output)]
		public Guid EquipmentId
		{
			get {return __equipmentId;}
			set {__equipmentId = value;}
		}

		/// <summary>
		/// IsOK is a separate Bit output declared beside EquipmentId. The constructor starts it at
		/// false, so it reads false until something sets it.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 3, "IsOK",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Output)]
		public bool IsOK
		{
			get {return __isOK;}
			set {__isOK = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetEquipmentIDFromIP";}
		}

		public GetEquipmentIdFromIP()
		{
			__IP = "";
			__equipmentId = Guid.Empty;
			__isOK = false;
		}
		
	}
}
