/*
 * Carries the parameters of spSaveFeedback. Seven inputs give the controller IP, the card, an
 * operation Guid, a feedback status and comments, a sample flag and a sample count. One Bit
 * output, IsOK, is the only value declared to come back from the call.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveFeedback
	{
		private string __IP;
		private int __card;
		private System.Guid __operationId;
		private int __feedbackStatus;
		private string __feedbackComments;
		private bool __isSample;
		private int __sampleNum;
		private bool __isOK;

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

		[Field(FieldAttributeType.PARAM, 3, "OperationID",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Input)]
		public Guid OperationId
		{
			get {return __operationId;}
			set {__operationId = value;}
		}

		[Field(FieldAttributeType.PARAM, 4, "FeedbackStatus",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int FeedbackStatus
		{
			get {return __feedbackStatus;}
			set {__feedbackStatus = value;}
		}

		/// <summary>
		/// Comments are Unicode text declared with size 100. The constructor starts them as an
		/// empty string, not null.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 5, "FeedbackComments",	System.Data.SqlDbType.NVarChar,	100,	System.Data.ParameterDirection.Input)]
		public string FeedbackComments
		{
			get {return __feedbackComments;}
			set {__feedbackComments = value;}
		}

		/// <summary>
		/// IsSample and SampleNum are separate inputs. Nothing in this class ties SampleNum to
		/// IsSample, so a caller sets each one itself.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 6, "IsSample",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Input)]
		public bool IsSample
		{
			get {return __isSample;}
			set {__isSample = value;}
		}

		[Field(FieldAttributeType.PARAM, 7, "SampleNum",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int SampleNum
		{
			get {return __sampleNum;}
			set {__sampleNum = value;}
		}

		/// <summary>
		/// IsOK is the only output, at the last ordinal, 8, and it starts false.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 8, "IsOK",	System.Data.SqlDbType.Bit,	1,	System.Data.ParameterDirection.Output)]
		public bool IsOK
		{
			get {return __isOK;}
			set {__isOK = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spSaveFeedback";}
		}

		public SaveFeedback()
		{
			__IP = "";
			__card = 0;
			__operationId = Guid.Empty;
			__feedbackStatus = 0;
			__feedbackComments = "";
			__isSample = false;
			__sampleNum = 0;
			__isOK = false;
		}
	}
}
