/*
 * Describes a row of the admin card list returned by spGetAdminCardList, along with that
 * procedure's inputs. Card, Label, Password and Name are tagged as result columns, while Id and
 * Type are tagged as input parameters for the caller to set before the call.
 */
using System;
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class GetAdminCard
	{
		private int __card;
		private string __label;
		private string __password;
		private string __name;
		private System.Guid __id;
		private int __type;

		[Field(FieldAttributeType.COLUMN, 1, "Card",	System.Data.SqlDbType.Int, 4)]
		public int Card
		{
			get {return __card;}
			set {__card = value;}
		}

		[Field(FieldAttributeType.COLUMN, 2, "Label",	System.Data.SqlDbType.NVarChar, 50)]
		public string Label
		{
			get {return __label;}
			set {__label = value;}
		}

		[Field(FieldAttributeType.COLUMN, 3, "Password",	System.Data.SqlDbType.VarChar, 32)]
		public string Password
		{
			get {return __password;}
			set {__password = value;}
		}

		[Field(FieldAttributeType.COLUMN, 4, "Name",	System.Data.SqlDbType.NVarChar, 50)]
		public string Name
		{
			get {return __name;}
			set {__name = value;}
		}

		/// <summary>
		/// Parameter ordinals restart at 1 here; they are numbered apart from the column ordinals 1
		/// to 4 above.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 1, "Id",	System.Data.SqlDbType.UniqueIdentifier,	16,	System.Data.ParameterDirection.Input)]
		public Guid Id
		{
			get {return __id;}
			set {__id = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "Type",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int Type
		{
			get {return __type;}
			set {__type = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spGetAdminCardList";}
		}

		public GetAdminCard()
		{
			__card = 0;
			__label = "";
			__password = "";
			__name = "";
			__id = Guid.Empty;
			__type = 0;
		}
	}
}
