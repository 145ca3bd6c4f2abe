/*
 * Holds one result row with a UserName column and a Card column, which start as an empty string
 * and zero. The class declares no parameters and no command.
 */
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetAuthrizationUser
	{
		private int __card;
		private string __userName;

		[Field(FieldAttributeType.COLUMN, 1, "UserName",	System.Data.SqlDbType.NVarChar, 50)]
		public string UserName
		{
			get {return __userName;}
			set {__userName = value;}
		}

		[Field(FieldAttributeType.COLUMN, 2, "Card",	System.Data.SqlDbType.Int, 4)]
		public int Card
		{
			get {return __card;}
			set {__card = value;}
		}

		public GetAuthrizationUser()
		{
			__card = 0;
			__userName = "";
		}
	}
}
