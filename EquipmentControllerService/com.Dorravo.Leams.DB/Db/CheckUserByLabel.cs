/*
 * Carries one call to the stored procedure spCheckUserByLabel. The caller sets UserLabel and Card,
 * which are bound as input parameters, and IsOk comes back as an output bit. Each Field attribute
 * gives a property its parameter position, name, SQL type, size and direction. DefaultCommand
 * names the procedure.
 */
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class CheckUserByLabel
	{
		private string __userLabel;
		private int __card;
		private bool __isOk;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 1, "UserLabel", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
		public string UserLabel
		{ 
			get { return __userLabel; }
			set { __userLabel = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int Card
		{ 
			get { return __card; }
			set { __card = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.PARAM, 3, "IsExist", SqlDbType.Bit, 1, ParameterDirection.Output)]
		public bool IsOk
		{ 
			// Bound to the output parameter named IsExist, not IsOk. The attribute string, not the
			// property name, has to match the procedure.
			get { return __isOk; }
			set { __isOk = value; }
		}
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get { return "spCheckUserByLabel"; }
		}
//----------------------------------------------------------------------
		public CheckUserByLabel()
		{
			__userLabel = "";
			__card = 0;
			__isOk = false;
		}
//----------------------------------------------------------------------
	}
}
