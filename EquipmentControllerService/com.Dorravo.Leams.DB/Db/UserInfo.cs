/*
 * Describes a row of five user columns using auto-properties and no constructor. Unlike the other
 * classes, its string properties start as null, while Card starts at 0 and UserId at Guid.Empty.
 * OtherCard is text of up to 200 characters, not an int like Card.
 */
using System;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class UserInfo
	{
		[Field(FieldAttributeType.COLUMN, 1, "UserID", SqlDbType.UniqueIdentifier, 16)]
		public Guid UserId { get; set; }
		[Field(FieldAttributeType.COLUMN, 2, "Card", SqlDbType.Int, 4)]
		public int Card { get; set; }
		[Field(FieldAttributeType.COLUMN, 3, "UserName", SqlDbType.NVarChar, 200)]
		public string UserName { get; set; }
		[Field(FieldAttributeType.COLUMN, 4, "PhoneNumber", SqlDbType.NVarChar, 50)]
		public string PhoneNumber { get; set; }
		[Field(FieldAttributeType.COLUMN, 5, "OtherCard", SqlDbType.NVarChar, 200)]
		public string OtherCard { get; set; }
	}
}
