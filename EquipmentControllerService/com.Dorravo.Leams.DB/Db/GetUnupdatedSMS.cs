/*
 * Describes a row returned by spGetUnupdatedSMS. The row has an SMSSendId Guid, a Mobile number
 * and a message, each tagged as a column.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetUnupdatedSMS
	{
		private System.Guid __SMSSendId;
		private string __mobile;
		private string __msg;

		[Field(FieldAttributeType.COLUMN, 1, "SMSSendId",	System.Data.SqlDbType.UniqueIdentifier, 16)]
		public Guid SMSSendId
		{
			get {return __SMSSendId;}
			set {__SMSSendId = value;}
		}

		[Field(FieldAttributeType.COLUMN, 2, "Mobile",	System.Data.SqlDbType.NVarChar, 20)]
		public string Mobile
		{
			get {return __mobile;}
			set {__mobile = value;}
		}

		/// <summary>
		/// The attribute names the column Message while the property is named Msg. Renaming the
		/// property leaves the column name in the attribute unchanged.
		/// </summary>
		[Field(FieldAttributeType.COLUMN, 3, "Message",	System.Data.SqlDbType.NVarChar, 70)]
		public string Msg
		{
			get {return __msg;}
			set {__msg = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetUnupdatedSMS";}
		}

		public GetUnupdatedSMS()
		{
			__SMSSendId = Guid.Empty;
			__mobile = "";
			__msg = "";
		}
	}
}
