/*
 * Carries the parameters for the command spGetEquipmentAdminAuthentication. IP, Card and
 * anticipatingMinutes are inputs, while Result, Remark and OpenID are marked as outputs. Each
 * property's PARAM Field attribute gives its ordinal, parameter name, SqlDbType, size and
 * direction, and DefaultCommand supplies the command name under a COMMAND attribute. A caller sets
 * the three inputs before the command runs and reads the outputs after it. Until the outputs are
 * filled they hold the constructor defaults of 0, "" and Guid.Empty.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using com.Dorravo.Leams.DB.Db;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetEquipmentAdminAuthentication
    {

        private string __ip;
        private int __card;
        private int __anticipatingMinutes;
        private int __result;
        private string __remark;
        private Guid __openId;

        /// <summary>
        /// IP is sent as VarChar with a declared size of 20 characters.
        /// </summary>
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

	    [Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4,ParameterDirection.Input)]
        public int Card
        {
            get
            {
                return this.__card;
            }
            set
            {
                this.__card = value; 
	   		}
		}

	    /// <summary>
	    /// The parameter name is written anticipatingMinutes, starting lower-case unlike the other
	    /// names here. It is an Int input that starts at 0.
	    /// </summary>
	    [Field(FieldAttributeType.PARAM, 3, "anticipatingMinutes", SqlDbType.Int, 4, ParameterDirection.Input)]
        public int AnticipatingMinutes
        {
            get
            {
                return this.__anticipatingMinutes;
            }
            set
            {
                this.__anticipatingMinutes = value; 
	   		}
		}

	    [Field(FieldAttributeType.PARAM, 4, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
        public int Result
        {
            get
            {
                return this.__result;
            }
            set
            {
                this.__result = value; 
	   		}
		}

	    /// <summary>
	    /// Remark is an output of up to 250 NVarChar characters.
	    /// </summary>
	    [Field(FieldAttributeType.PARAM, 5, "Remark", SqlDbType.NVarChar, 250, ParameterDirection.Output)]
        public string Remark
        {
            get
            {
                return this.__remark;
            }
            set
            {
                this.__remark = value; 
	   		}
		}

	    [Field(FieldAttributeType.PARAM, 6, "OpenID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Output)]
        public Guid OpenID
        {
            get
            {
                return this.__openId;
            }
            set
            {
                this.__openId = value; 
	   		}
		}

		/// <summary>
		/// DefaultCommand has a getter and no setter, so the command name is fixed for this class.
		/// </summary>
		[Field(FieldAttributeType.COMMAND)] 
		public string DefaultCommand  
		{
			get
			{ 
				return "spGetEquipmentAdminAuthentication";
			}
		}
		
		
		/* Default constructor */
		public GetEquipmentAdminAuthentication()
		{
			this.__ip = "";
			this.__card = 0;
			this.__anticipatingMinutes = 0;
			this.__result = 0;
			this.__remark = "";
			this.__openId = Guid.Empty;
      	}
  }
}
