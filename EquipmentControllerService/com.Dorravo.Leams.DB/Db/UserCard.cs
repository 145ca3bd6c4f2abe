/*
 * Describes a row with two result columns, UserID and Card. It has no DefaultCommand, so it is a
 * row shape rather than a call.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class UserCard
	{
		private Guid __userId;
		private int __card;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 1, "UserID", SqlDbType.UniqueIdentifier, 16)]
		public Guid UserId
		{ 
			get { return __userId; }
			set { __userId = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 2, "Card", SqlDbType.Int, 4)]
		public int Card
		{ 
			get { return __card; }
			set { __card = value; }
		}
//----------------------------------------------------------------------
		public UserCard()
		{
			// The defaults are Guid.Empty and card 0.
			__userId = Guid.Empty;
			__card = 0;
		}
//----------------------------------------------------------------------
	}
}
