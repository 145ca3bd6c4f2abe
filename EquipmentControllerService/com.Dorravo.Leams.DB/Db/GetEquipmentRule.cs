/*
 * Parameter set for the command spGetEquipmentRule. Three inputs (IP, a DHCP code and a Bit named
 * UseDHCPCode) are followed by five outputs: IsOK plus four Int values, Interval, AutoOff,
 * Duration and WarnOff. Each property's PARAM Field attribute gives its ordinal 1 to 8, parameter
 * name, SqlDbType, size and direction, and DefaultCommand names the command. Inputs are set before
 * the call and outputs read after it. Until then IsOK is false and the Int outputs are 0.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Db
{ 
	public class GetEquipmentRule
	{ 
		/// <summary>
		/// __ip and __dhcpCode are both sent as VarChar(20) inputs whatever __useDhcp holds. The
		/// flag is simply a third input, and the class does not clear either string based on it.
		/// </summary>
		private string __ip;
		private Boolean __isOK;
		private int __interval;
		private int __autoOff;
		private int __duration;
		private int __warnOff;
        private string __dhcpCode;
        private bool __useDhcp;

        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public string IP
        {
            get
            {
                return this.__ip;
            }
            set
            {
                this.__ip = value; 
	   		}
		}

        [Field(FieldAttributeType.PARAM, 2, "DHCPCode", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public string DHCPCode
        {
            get
            {
                return this.__dhcpCode;
            }
            set
            {
                this.__dhcpCode = value;
            }
        }

        /// <summary>
        /// The parameter is named UseDHCPCode while the property is UseDHCP. The attribute string,
        /// not the property name, names the parameter.
        /// </summary>
        [Field(FieldAttributeType.PARAM, 3, "UseDHCPCode", SqlDbType.Bit, 1, ParameterDirection.Input)]
        public bool UseDHCP
        {
            get
            {
                return this.__useDhcp;
            }
            set
            {
                this.__useDhcp = value;
            }
        }

		/// <summary>
		/// Output parameters begin at ordinal 4, directly after the three inputs.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 4, "IsOK", SqlDbType.Bit, 1,ParameterDirection.Output)]
        public Boolean IsOK
        {
            get
            {
                return this.__isOK;
            }
            set
            {
                this.__isOK = value; 
	   		}
		}

		[Field(FieldAttributeType.PARAM, 5, "Interval", SqlDbType.Int, 4,ParameterDirection.Output)]
        public int Interval
        {
            get
            {
                return this.__interval;
            }
            set
            {
                this.__interval = value; 
	   		}
		}

		[Field(FieldAttributeType.PARAM, 6, "AutoOff", SqlDbType.Int, 4,ParameterDirection.Output)]
        public int AutoOff
        {
            get
            {
                return this.__autoOff;
            }
            set
            {
                this.__autoOff = value; 
	   		}
		}

		/// <summary>
		/// Duration here is an Int output, unlike the DateTime Duration column in the equipment
		/// access row class.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 7, "Duration", SqlDbType.Int, 4,ParameterDirection.Output)]
        public int Duration
        {
            get
            {
                return this.__duration;
            }
            set
            {
                this.__duration = value; 
	   		}
		}

		[Field(FieldAttributeType.PARAM, 8, "WarnOff", SqlDbType.Int, 4,ParameterDirection.Output)]
        public int WarnOff
        {
            get
            {
                return this.__warnOff;
            }
            set
            {
                this.__warnOff = value; 
	   		}
		}
		
		[Field(FieldAttributeType.COMMAND)] 
		public string DefaultCommand  
		{
			get
			{ 
				return "spGetEquipmentRule";
			}
		}
		
		
		/* Default constructor */
		public GetEquipmentRule()
		{
			this.__ip = "";
			this.__isOK = false;
			this.__interval = 0;
			this.__autoOff = 0;
			this.__duration = 0;
			this.__warnOff = 0;
            this.__dhcpCode = "";
            this.__useDhcp = false;
      	}
  }
}
