/*
 * Carries six Input parameters for spSaveOperationRecord: IP, Card, PowerStatus, OpeTime,
 * IsRegistryCard and OpenId, at positions 1 to 6. It declares no outputs or columns, so nothing is
 * read back through it. The constructor sets OpeTime to the SQL datetime minimum and the other
 * fields to empty or zero.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class SaveOperationRecord
     {
	private String m_sip;
	private int m_ncard;
	private int m_npowerStatus;
	private DateTime m_dopeTime;
	private int m_nisRegistryCard;
	private int m_nopenId;

    [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
    public String IP 
    { 
	    get { return m_sip; } 
	    set { m_sip = value; } 
    }
    [Field(FieldAttributeType.PARAM, 2, "Card", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int Card 
    { 
	    get { return m_ncard; } 
	    set { m_ncard = value; } 
    }
    [Field(FieldAttributeType.PARAM, 3, "PowerStatus", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int PowerStatus 
    { 
	    get { return m_npowerStatus; } 
	    set { m_npowerStatus = value; } 
    }
    /// <summary>
    /// A DateTime input of 8 bytes. The constructor starts it at SqlDateTime.MinValue, 1 January
    /// 1753, rather than DateTime's year-1 default, which a SQL datetime cannot store.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 4, "OpeTime", SqlDbType.DateTime, 8, ParameterDirection.Input)]
    public DateTime OpeTime 
    { 
	    get { return m_dopeTime; } 
	    set { m_dopeTime = value; } 
    }
    /// <summary>
    /// IsRegistryCard is a 4-byte Int, not a Bit, so it carries a number rather than a bool.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 5, "IsRegistryCard", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int IsRegistryCard 
    { 
	    get { return m_nisRegistryCard; } 
	    set { m_nisRegistryCard = value; } 
    }
    [Field(FieldAttributeType.PARAM, 6, "OpenID", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int OpenId 
    { 
	    get { return m_nopenId; } 
	    set { m_nopenId = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string  DefaultCommand { 
        get { return "spSaveOperationRecord"; } 
    }

    public SaveOperationRecord()
    {
	m_sip = "";
	m_ncard = 0;
	m_npowerStatus = 0;
	m_dopeTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_nisRegistryCard = 0;
	m_nopenId = 0;
    }
}



}
