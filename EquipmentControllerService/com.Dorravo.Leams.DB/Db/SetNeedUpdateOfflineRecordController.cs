/*
 * Declares the command spSetNeedUpdateOfflineRecordController with one Int output,
 * NeedUpdateCount. It also has a ReturnValue property whose Field attribute carries only the
 * ordinal 2. Both start at 0, and the caller reads them after the command runs.
 */
using System.Data;

using System.Data.SqlClient; 
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Db
{ 
	public class SetNeedUpdateOfflineRecordController
	{ 
		private int __needUpdateCount;
		private int __returnValue;
		
		[Field(FieldAttributeType.PARAM, 1, "NeedUpdateCount", SqlDbType.Int, 4, ParameterDirection.Output)]
		public int NeedUpdateCount
		{
            get
            {
                return this.__needUpdateCount;
            }
            set     
	   		{
				this.__needUpdateCount = value;
		   	}
		}
		
		/// <summary>
		/// Unlike NeedUpdateCount, this attribute gives no type, name, SqlDbType, size or
		/// direction, only the ordinal.
		/// </summary>
		[Field(2)]
		public int ReturnValue
		{
            get
            {
                return this.__returnValue;
            }
            set     
	   		{
				this.__returnValue = value;
		   	}
		}
		
		[Field(FieldAttributeType.COMMAND)] 
		public string DefaultCommand  
		{
			get
			{ 
				return "spSetNeedUpdateOfflineRecordController";
			}
		}
		
		
		/* Default constructor */
		public SetNeedUpdateOfflineRecordController()
		{
			this.__needUpdateCount = 0;
			this.__returnValue = 0;
      	}
  }
}
