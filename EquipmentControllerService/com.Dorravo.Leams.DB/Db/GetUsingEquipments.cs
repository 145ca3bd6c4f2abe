/*
 * Describes one row returned by spGetUsingEquipments, together with its one input parameter.
 * Eleven COLUMN properties sit at positions 1 to 11: equipment, lab and opening-user details,
 * followed by the IP, ControllerType, DHCPCode and DHCP columns. AdminUserId is the Input PARAM at
 * position 1, and DefaultCommand supplies the command name. The constructor gives every column
 * field an empty, zero, false, Guid.Empty or minimum-date value.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetUsingEquipments
     {
	private String m_sequipmentName;
	private String m_slab;
	private DateTime m_dopenTime;
	private String m_sopenUserName;
	private String m_sprojectName;
	private String m_sopenUserDirector;
	private Guid m_gequipmentId;
	private String m_sip;
	private int m_nControllerType;
	private String m_sdhcpCode;
	private bool m_buseDHCP;
	private Guid m_gadminUserId;

    [Field(FieldAttributeType.COLUMN, 1, "EquipmentName", SqlDbType.NVarChar, 100)]
    public String EquipmentName 
    { 
	    get { return m_sequipmentName; } 
	    set { m_sequipmentName = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 2, "Lab", SqlDbType.NVarChar, 100)]
    public String Lab 
    { 
	    get { return m_slab; } 
	    set { m_slab = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 3, "OpenTime", SqlDbType.DateTime, 8)]
    public DateTime OpenTime 
    { 
	    get { return m_dopenTime; } 
	    set { m_dopenTime = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 4, "OpenUserName", SqlDbType.NVarChar, 50)]
    public String OpenUserName 
    { 
	    get { return m_sopenUserName; } 
	    set { m_sopenUserName = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 5, "ProjectName", SqlDbType.NVarChar, 100)]
    public String ProjectName 
    { 
	    get { return m_sprojectName; } 
	    set { m_sprojectName = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 6, "OpenUserDirector", SqlDbType.NVarChar, 50)]
    public String OpenUserDirector 
    { 
	    get { return m_sopenUserDirector; } 
	    set { m_sopenUserDirector = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 7, "EquipmentID", SqlDbType.UniqueIdentifier, 16)]
    public Guid EquipmentId 
    { 
	    get { return m_gequipmentId; } 
	    set { m_gequipmentId = value; } 
    }
    /// <summary>
    /// IP and DHCPCode are both VarChar(20). A dotted IPv4 string needs at most 15 characters, for
    /// example 192.168.100.200.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 8, "IP", SqlDbType.VarChar, 20)]
    public String IP 
    { 
	    get { return m_sip; } 
	    set { m_sip = value; } 
    }
    /// <summary>
    /// ControllerType is a plain 4-byte int column. The class attaches no meaning to its values.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 9, "ControllerType", SqlDbType.Int, 4)]
    public int ControllerType 
    { 
	    get { return m_nControllerType; } 
	    set { m_nControllerType = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 10, "DHCPCode", SqlDbType.VarChar, 20)]
    public String DHCPCode 
    { 
	    get { return m_sdhcpCode; } 
	    set { m_sdhcpCode = value; } 
    }
    /// <summary>
    /// The column is named DHCP while the property is UseDHCP. The column name comes only from the
    /// attribute.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 11, "DHCP", SqlDbType.Bit, 1)]
    public bool UseDHCP 
    { 
	    get { return m_buseDHCP; } 
	    set { m_buseDHCP = value; } 
    }
    /// <summary>
    /// PARAM position 1 is counted apart from COLUMN position 1, so the two do not clash.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 1, "UserID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
    public Guid AdminUserId 
    { 
	    get { return m_gadminUserId; } 
	    set { m_gadminUserId = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string  DefaultCommand { 
        get { return "spGetUsingEquipments"; } 
    }

    public GetUsingEquipments()
    {
	m_sequipmentName = "";
	m_slab = "";
	m_dopenTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_sopenUserName = "";
	m_sprojectName = "";
	m_sopenUserDirector = "";
	m_gequipmentId = Guid.Empty;
	m_sip = "";
	m_nControllerType = 0;
	m_sdhcpCode = "";
	// m_gadminUserId is not assigned here. As a Guid field it already holds Guid.Empty by default,
	// the same starting value the other classes give it explicitly.
	m_buseDHCP = false;
    }
}



}
