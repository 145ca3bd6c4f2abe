/*
 * Describes a row of spGetSMS results: an SMSId Guid, a Mobile number and a Message, all tagged as
 * columns. No parameters are declared for the procedure.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetSMS
	{
		private System.Guid __SMSId;
		private string __mobile;
		private string __message;

		[Field(FieldAttributeType.COLUMN, 1, "SMSId",	System.Data.SqlDbType.UniqueIdentifier, 16)]
		public Guid SMSId
		{
			get {return __SMSId;}
			set {__SMSId = value;}
		}

		[Field(FieldAttributeType.COLUMN, 2, "Mobile",	System.Data.SqlDbType.NVarChar, 20)]
		public string Mobile
		{
			get {return __mobile;}
			set {__mobile = value;}
		}

		/// <summary>
		/// Message is declared as Unicode text with size 70, the same width as the Message column
		/// in GetUnupdatedSMS.
		/// </summary>
		[Field(FieldAttributeType.COLUMN, 3, "Message",	System.Data.SqlDbType.NVarChar, 70)]
		public string Message
		{
			get {return __message;}
			set {__message = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetSMS";}
		}

		public GetSMS()
		{
			__SMSId = Guid.Empty;
			__mobile = "";
			__message = "";
		}
	}
}
