/*
 * Describes one door row as column-mapped data. Each of the nine properties carries a Field COLUMN
 * attribute with its ordinal, column name, SQL type and size, numbered 1 to 9 in declaration
 * order. There is no command name or parameter direction here, so the class only carries values.
 * The constructor fills every field, so the string properties of a new instance are never null.
 */
using System;
using com.Dorravo.Leams.Util;
using System.Data;

namespace com.Dorravo.Leams.DB.Db
{
    public class Door
    {
        private Guid __doorId;
        /// <summary>
        /// The size argument follows SQL Server storage: 16 bytes for a uniqueidentifier, 4 for an
        /// int and 1 for a bit. For text columns it is the length, such as 100 for Name.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 1, "DoorID", SqlDbType.UniqueIdentifier, 16)]
        public Guid DoorId
        {
            get { return __doorId; }
            set { __doorId = value; }
        }

        private String __name;
        [Field(FieldAttributeType.COLUMN, 2, "Name", SqlDbType.NVarChar, 100)]
        public String Name
        {
            get { return __name; }
            set { __name = value; }
        }

        private Guid __labId;
        /// <summary>
        /// The column and property are LabOrganizationID, while the backing field is __labId, so
        /// search by the column name when tracing it.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 3, "LabOrganizationID", SqlDbType.UniqueIdentifier, 16)]
        public Guid LabOrganizationId
        {
            get { return __labId; }
            set { __labId = value; }
        }

        private String __ip;
        /// <summary>
        /// A length of 20 fits a dotted IPv4 string, whose longest form is 15 characters: four
        /// three-digit parts plus three dots.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 4, "IP", SqlDbType.VarChar, 20)]
        public String IP
        {
            get { return __ip; }
            set { __ip = value; }
        }

        private Int32 __port;
        [Field(FieldAttributeType.COLUMN, 5, "Port", SqlDbType.Int, 4)]
        public Int32 Port
        {
            get { return __port; }
            set { __port = value; }
        }

        private String __lab;
        [Field(FieldAttributeType.COLUMN, 6, "LabName", SqlDbType.NVarChar, 100)]
        public String LabName
        {
            get { return __lab; }
            set { __lab = value; }
        }

        private Int32 __offlineNum;
        [Field(FieldAttributeType.COLUMN, 7, "OfflineRecordNum", SqlDbType.Int, 4)]
        public Int32 OfflineRecordNum
        {
            get { return __offlineNum; }
            set { __offlineNum = value; }
        }

        private Boolean __useDhcp;
        /// <summary>
        /// A bit column of size 1 pairs with a Boolean, so 0 and 1 map to false and true.
        /// </summary>
        [Field(FieldAttributeType.COLUMN, 8, "DHCP", SqlDbType.Bit, 1)]
        public Boolean UseDHCP
        {
            get { return __useDhcp; }
            set { __useDhcp = value; }
        }

        private String __dhcpCode;
        [Field(FieldAttributeType.COLUMN, 9, "DHCPCode", SqlDbType.VarChar, 20)]
        public String DHCPCode
        {
            get { return __dhcpCode; }
            set { __dhcpCode = value; }
        }

        /// <summary>
        /// Strings start empty and Guids start at Guid.Empty. Port, OfflineRecordNum and UseDHCP
        /// start at 0 or false.
        /// </summary>
        public Door()
        {
            __doorId = Guid.Empty;
            __name = "";
            __lab = "";
            __ip = "";
            __port = 0;
            __labId = Guid.Empty;
            __offlineNum = 0;
            __useDhcp = false;
            __dhcpCode = "";
        }
    }
}
