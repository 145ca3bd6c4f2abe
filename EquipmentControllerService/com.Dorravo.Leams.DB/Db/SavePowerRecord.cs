/*
 * Carries the parameters of spSavePowerRecord: twelve inputs describing a power event at a
 * controller's IP, and one Bit output, IsOk. The card can be given two ways, as an integer Card or
 * as a string CardNo, with a UseCardNo flag beside them. A DHCP code string likewise sits beside a
 * UseDHCP flag. This class does not enforce which value of either pair is filled. The rest of the
 * inputs are two operation Guids named for opening and closing, plus IsNew, PowerStatus, OpenId
 * and an AppointmentId string.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class SavePowerRecord
	{
		private string __ip;
		private int __card;
		private string __cardNo;
		private bool __useCardNo;
		private bool __isNew;
		private System.Guid __openOperationId;
		private System.Guid __closeOperationId;
		private int __powerStatus;
		private int __openId;
		private string __appointmentId;
		private string __dhcpCode;
		private bool __useDhcp;
		private bool __isOk;

		[Field(FieldAttributeType.PARAM, 1, "IP",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Input)]
		public string IP
		{
			get {return __ip;}
			set {__ip = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "Card",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int Card
		{
			get {return __card;}
			set {__card = value;}
		}

		[Field(FieldAttributeType.PARAM, 3, "CardNo",	System.Data.SqlDbType.NVarChar,	50,	System.Data.ParameterDirection.Input)]
		public string CardNo
		{
			get {return __cardNo;}
			set {__cardNo = value;}
		}

		/// <summary>
		/// UseCardNo is passed next to both Card and CardNo. This class sets no rule between them,
		/// so choosing which card value counts is left to the flag and to the stored procedure.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 4, "UseCardNo",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Input)]
		public bool UseCardNo
		{
			get {return __useCardNo;}
			set {__useCardNo = value;}
		}

		[Field(FieldAttributeType.PARAM, 5, "IsNew",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Input)]
		public bool IsNew
		{
			get {return __isNew;}
			set {__isNew = value;}
		}

		/// <summary>
		/// OpenOperationId and CloseOperationId are separate inputs that both start at Guid.Empty.
		/// A caller that sets only one leaves the other at that default.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 6, "OpenOperationId",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Input)]
		public Guid OpenOperationId
		{
			get {return __openOperationId;}
			set {__openOperationId = value;}
		}

		[Field(FieldAttributeType.PARAM, 7, "CloseOperationId",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Input)]
		public Guid CloseOperationId
		{
			get {return __closeOperationId;}
			set {__closeOperationId = value;}
		}

		[Field(FieldAttributeType.PARAM, 8, "PowerStatus",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int PowerStatus
		{
			get {return __powerStatus;}
			set {__powerStatus = value;}
		}

		[Field(FieldAttributeType.PARAM, 9, "OpenId",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int OpenId
		{
			get {return __openId;}
			set {__openId = value;}
		}

		/// <summary>
		/// AppointmentId is VarChar with size 50 and is held as a string, the same as the
		/// AppointmentID output of CheckOpenAuthorizationAndGetLastProject.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 10, "AppointmentId",	System.Data.SqlDbType.VarChar,	50,	System.Data.ParameterDirection.Input)]
		public string AppointmentId
		{
			get {return __appointmentId;}
			set {__appointmentId = value;}
		}

		[Field(FieldAttributeType.PARAM, 11, "DHCPCode",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Input)]
		public string DHCPCode
		{
			get {return __dhcpCode;}
			set {__dhcpCode = value;}
		}

		/// <summary>
		/// The property is named UseDHCP, but the attribute gives the parameter name UseDHCPCode.
		/// The attribute's string, not the property name, is the declared parameter name.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 12, "UseDHCPCode",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Input)]
		public bool UseDHCP
		{
			get {return __useDhcp;}
			set {__useDhcp = value;}
		}

		/// <summary>
		/// IsOk is the only output, at ordinal 13. Its spelling differs in case from the IsOK
		/// output in SaveFeedback.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 13, "IsOk",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Output)]
		public bool IsOk
		{
			get {return __isOk;}
			set {__isOk = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spSavePowerRecord";}
		}

		/// <summary>
		/// Strings start empty, numbers start at zero, flags start false and both Guids start at
		/// Guid.Empty, so a partly filled instance still has no null fields except any a caller
		/// sets.
		/// </summary>
		public SavePowerRecord()
		{
			__ip = "";
			__card = 0;
			__cardNo = "";
			__useCardNo = false;
			__isNew = false;
			__openOperationId = Guid.Empty;
			__closeOperationId = Guid.Empty;
			__powerStatus = 0;
			__openId = 0;
			__appointmentId = "";
			__dhcpCode = "";
			__useDhcp = false;
			__isOk = false;
		}
	}
}
