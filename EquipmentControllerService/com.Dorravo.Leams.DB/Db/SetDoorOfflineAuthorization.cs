/*
 * Parameter set for the command spSetDoorOfflineAuthorization. All six parameters are inputs:
 * EquipmentId, UserId, StartDate, EndDate, AuthorizationId and Operation. Each property's PARAM
 * Field attribute gives its ordinal 1 to 6, parameter name, SqlDbType, size and direction, and
 * DefaultCommand names the command. No output parameter is declared, so the class returns nothing
 * through its properties. Unset values go out as the constructor defaults: Guid.Empty, 1753-01-01
 * and 0.
 */
using System;
using System.Data;

using System.Data.SqlClient; 
using com.Dorravo.Leams.DB.Db;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{ 
	public class SetDoorOfflineAuthorization
	{ 
		/// <summary>
		/// Three of the six fields are Guids (__equipmentId, __userId and __authorizationId), each
		/// starting at Guid.Empty.
		/// </summary>
		private Guid __equipmentId;
		private Guid __userId;
		private DateTime __startDate;
		private DateTime __endDate;
		private Guid __authorizationId;
		private int __operation;
		
		[Field(FieldAttributeType.PARAM, 1, "EquipmentId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid EquipmentId
		{
            get
            {
                return this.__equipmentId;
            }
            set     
	   		{
				this.__equipmentId = value;
		   	}
		}

		[Field(FieldAttributeType.PARAM, 2, "UserId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid UserId
		{
            get
            {
                return this.__userId;
            }
            set     
	   		{
				this.__userId = value;
		   	}
		}

		/// <summary>
		/// StartDate and EndDate are DateTime inputs of size 8. The class does not check their
		/// order, so an EndDate before StartDate is sent as given.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 3, "StartDate", SqlDbType.DateTime, 8, ParameterDirection.Input)]
		public DateTime StartDate
		{
            get
            {
                return this.__startDate;
            }
            set     
	   		{
				this.__startDate = value;
		   	}
		}

		[Field(FieldAttributeType.PARAM, 4, "EndDate", SqlDbType.DateTime, 8, ParameterDirection.Input)]
		public DateTime EndDate
		{
            get
            {
                return this.__endDate;
            }
            set     
	   		{
				this.__endDate = value;
		   	}
		}

		[Field(FieldAttributeType.PARAM, 5, "AuthorizationId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
		public Guid AuthorizationId
		{
            get
            {
                return this.__authorizationId;
            }
            set     
	   		{
				this.__authorizationId = value;
		   	}
		}

		/// <summary>
		/// Operation is an Int input whose codes this class does not define. It starts at 0 when
		/// not set.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 6, "Operation", SqlDbType.Int, 4, ParameterDirection.Input)]
		public int Operation
		{
            get
            {
                return this.__operation;
            }
            set     
	   		{
				this.__operation = value;
		   	}
		}
		
		[Field(FieldAttributeType.COMMAND)] 
		public string DefaultCommand  
		{
			get
			{ 
				return "spSetDoorOfflineAuthorization";
			}
		}
		
		
		/* Default constructor */
		public SetDoorOfflineAuthorization()
		{
			this.__equipmentId = Guid.Empty;
			this.__userId = Guid.Empty;
			// SqlDateTime.MinValue is used because it is the earliest value SQL Server datetime
			// accepts, and DateTime.MinValue lies below it.
			this.__startDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			this.__endDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			this.__authorizationId = Guid.Empty;
			this.__operation = 0;
      	}
  }
}
