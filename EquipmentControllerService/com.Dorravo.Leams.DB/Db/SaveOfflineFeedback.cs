/*
 * Holds the eight inputs and one output flag of a call to spSaveOfflineFeedback. The inputs are a
 * client IP, a card number, an operation Guid, a feedback status and comments, a logoff time, and
 * a sample flag and count. IsOK, at position 9, is the only output. The constructor sets each
 * field to a non-null default.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveOfflineFeedback
	{
		private string __IP;
		private int __card;
		private Guid __operationId;
		private int __feedbackStatus;
		private string __feedbackComments;
		private DateTime __operationTime;
		private bool __isSample;
		private int __sampleNum;
		private bool __isOK;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
		public string IP
		{ 
			// IP is a VarChar of 20 characters. A dotted IPv4 address takes at most 15 of them.
			get { return __IP; }
			set { __IP = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int Card
		{ 
			get { return __card; }
			set { __card = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 3, "OperationID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid OperationId
		{ 
			// The caller supplies the operation Guid; nothing here generates one, so it stays
			// Guid.Empty unless set.
			get { return __operationId; }
			set { __operationId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 4, "FeedbackStatus", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int FeedbackStatus
		{ 
			get { return __feedbackStatus; }
			set { __feedbackStatus = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 5, "FeedbackComments", SqlDbType.NVarChar, 100, ParameterDirection.Input)]
		public string FeedbackComments
		{ 
			get { return __feedbackComments; }
			set { __feedbackComments = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 6, "LogoffTime", SqlDbType.DateTime, 8, ParameterDirection.Input)]
		public DateTime LogoffTime
		{ 
			// Bound to the parameter LogoffTime but stored in __operationTime. Because the field
			// and parameter names differ, any rename has to follow the attribute string.
			get { return __operationTime; }
			set { __operationTime = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 7, "IsSample", SqlDbType.Bit, 1, ParameterDirection.Input)]
		public bool IsSample
		{ 
			// IsSample and SampleNum are independent inputs. Nothing here forces SampleNum to 0
			// when IsSample is false.
			get { return __isSample; }
			set { __isSample = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 8, "SampleNum", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int SampleNum
		{ 
			get { return __sampleNum; }
			set { __sampleNum = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 9, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsOK
		{ 
			// Output bit from the procedure. It holds false from the constructor until a call
			// writes it.
			get { return __isOK; }
			set { __isOK = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spSaveOfflineFeedback"; }
		}
//----------------------------------------------------------------------
		public SaveOfflineFeedback()
		{
			__IP = "";
			__card = 0;
			__operationId = Guid.Empty;
			__feedbackStatus = 0;
			__feedbackComments = "";
			// The SQL datetime minimum, 1 January 1753, serves as the default logoff time and
			// stays in range for the DateTime parameter.
			__operationTime = SqlDateTime.MinValue.Value;
			__isSample = false;
			__sampleNum = 0;
			__isOK = false;
		}
//----------------------------------------------------------------------
	}
}
