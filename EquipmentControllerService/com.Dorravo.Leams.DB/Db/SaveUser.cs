/*
 * Holds a call to spSaveUser with six inputs and two outputs. The inputs are a user Guid, card
 * number, name, label, director and stranger flag. The outputs are the IsOK bit and ErrMsg text.
 * Positions run from 1 to 8 in property order. The backing field for Director is declared last,
 * which does not affect the binding. The constructor sets each field to a non-null default.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveUser
	{
		private Guid __userId;
		private int __card;
		private string __name;
		private string __label;
		private bool __isStranger;
		private bool __isOk;
		private string __errMsg;
		private string __director;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "UserID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid UserId
		{ 
			get { return __userId; }
			set { __userId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int Card
		{ 
			get { return __card; }
			set { __card = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 3, "Name", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string Name
		{ 
			get { return __name; }
			set { __name = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 4, "Label", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string Label
		{ 
			get { return __label; }
			set { __label = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 5, "Director", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string Director
		{ 
			// Director sits at position 5, between Label and IsStranger. Inserting a parameter
			// here means renumbering every one after it.
			get { return __director; }
			set { __director = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 6, "IsStranger", SqlDbType.Bit, 1, ParameterDirection.Input)]
		public bool IsStranger
		{ 
			get { return __isStranger; }
			set { __isStranger = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 7, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsOk
		{ 
			// The IsOk property is bound to the parameter IsOK; the two names differ in casing.
			get { return __isOk; }
			set { __isOk = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 8, "ErrMsg", SqlDbType.NVarChar, 100, ParameterDirection.Output)]
		public string ErrMsg
		{ 
			// Output text of up to 100 characters, returned alongside IsOk. It is the empty string
			// from the constructor until the call fills it.
			get { return __errMsg; }
			set { __errMsg = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spSaveUser"; }
		}
//----------------------------------------------------------------------
		public SaveUser()
		{
			// Guid.Empty stays the user ID unless the caller sets one.
			__userId = Guid.Empty;
			__card = 0;
			__name = "";
			__label = "";
			__isStranger = false;
			__isOk = false;
			__errMsg = "";
			__director = "";
		}
//----------------------------------------------------------------------
	}
}
