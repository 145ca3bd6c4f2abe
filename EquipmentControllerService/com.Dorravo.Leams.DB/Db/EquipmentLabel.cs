/*
 * Describes a result row with the single NVarChar column Label and no command, so it is a row
 * shape only.
 */
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
	public class EquipmentLabel
	{
		private string __label;
//----------------------------------------------------------------------
		[Field(FieldAttributeType.COLUMN, 1, "Label", SqlDbType.NVarChar, 50)]
		public string Label
		{ 
			get { return __label; }
			set { __label = value; }
		}
//----------------------------------------------------------------------
		public EquipmentLabel()
		{
			// The empty-string default keeps Label non-null before any value is assigned.
			__label = "";
		}
//----------------------------------------------------------------------
	}
}
