/*
 * Serves both as the input for the command spGetUnupdatedDeleteOfflineRecordByIp and as the shape
 * of its result rows. Seven COLUMN properties describe a row, and two PARAM properties, ParamIP
 * and ParamControllerType, are the inputs. The input properties read and write the same fields as
 * IP and ControllerType, so setting a parameter also sets the matching column value and the other
 * way round. DefaultCommand names the command, and the constructor starts every field at
 * Guid.Empty, "" or 0.
 */
using System;
using System.Data;

using System.Data.SqlClient; 
using com.Dorravo.Leams.DB.Db;
using System.Data.SqlTypes;

namespace com.Dorravo.Leams.DB.Db
{ 
	public class GetUnupdatedDeleteOfflineRecordByIP
	{ 
		/// <summary>
		/// Seven fields back nine data properties because __IP and __controllerType are each shared
		/// by a column property and a parameter property.
		/// </summary>
		private Guid __id;
        private Guid __equipmentId;
        private Guid __userId;
        private String __IP;
        private int __card;
        private int __flagId;
        private int __controllerType;


        /// <summary>
        /// Column ordinals run 1 to 7, while parameter ordinals restart at 1, so the two numberings
        /// are independent.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 1, "ID", SqlDbType.UniqueIdentifier, 16)]
        public Guid Id
        {
            get
            {
                return this.__id;
            }
            set
            {
                this.__id = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 2, "EquipmentID", SqlDbType.UniqueIdentifier, 16)]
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

        [Field(FieldAttributeType.COLUMN, 3, "UserID", SqlDbType.UniqueIdentifier, 16)]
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

        [Field(FieldAttributeType.COLUMN, 4, "IP", SqlDbType.VarChar, 20)]
        public String IP
        {
            get
            {
                return this.__IP;
            }
            set
            {
                this.__IP = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 5, "Card", SqlDbType.Int, 4)]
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
        /// FlagID and ControllerType are Int columns whose codes this class does not define, and
        /// both start at 0.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 6, "FlagID", SqlDbType.Int, 4)]
        public int FlagId
        {
            get
            {
                return this.__flagId;
            }
            set
            {
                this.__flagId = value;
            }
        }

        [Field(FieldAttributeType.COLUMN, 7, "ControllerType", SqlDbType.Int, 4)]
        public int ControllerType
        {
            get
            {
                return this.__controllerType;
            }
            set
            {
                this.__controllerType = value;
            }
        }
        
        //////////////////// With parameters defined ////////////////////
        [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
        public String ParamIP
        {
            // ParamIP uses __IP, the same field as the IP column property. Writing either property
            // changes what the other returns: setting ParamIP to "x" makes IP return "x" as well.
            get
            {
                return this.__IP;
            }
            set
            {
                this.__IP = value;
            }
        }

        [Field(FieldAttributeType.PARAM, 2, "ControllerType", SqlDbType.Int, 4, ParameterDirection.Input)]
        public int ParamControllerType
        {
            get
            {
                // ParamControllerType reads and writes __controllerType, so ControllerType and
                // ParamControllerType always return the same value. For example, setting
                // ParamControllerType to 2 makes ControllerType read 2.
                return this.__controllerType;
            }
            set
            {
                this.__controllerType = value;
            }
        }
        
        [Field(FieldAttributeType.COMMAND)]
        public string DefaultCommand
        {
            get
            {
                // The command string ends in "ByIp" while the class name ends in "ByIP". The
                // string, not the class name, is the command name.
                return "spGetUnupdatedDeleteOfflineRecordByIp";
            }
        }

        
		/* Default constructor */
		public GetUnupdatedDeleteOfflineRecordByIP()
		{
            this.__id = Guid.Empty;
            this.__equipmentId = Guid.Empty;
            this.__userId = Guid.Empty;
            this.__IP = "";
            this.__card = 0;
            this.__flagId = 0;
            this.__controllerType = 0;
      	}
  }
}
