/*
 * Describes one row of spGetTroubleFeedback results and its single input. Six COLUMN properties
 * sit at positions 1 to 6, and AdminUserId is the Input PARAM at position 1, with DefaultCommand
 * naming the command. The constructor sets all seven fields, so a fresh instance holds no null
 * strings and a FeedbackTime within SQL datetime range.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetTroubleFeedback
     {
	private Guid m_gequipmentAccessId;
	private String m_sequipmentName;
	private String m_slab;
	private DateTime m_dfeedbackTime;
	private String m_suserName;
	private String m_sfeedback;
	private Guid m_gadminUserId;

    /// <summary>
    /// A UniqueIdentifier column of 16 bytes, the same type as the Id column of
    /// GetTodayEquipmentAccess.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 1, "EquipmentAccessID", SqlDbType.UniqueIdentifier, 16)]
    public Guid EquipmentAccessId 
    { 
	    get { return m_gequipmentAccessId; } 
	    set { m_gequipmentAccessId = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 2, "EquipmentName", SqlDbType.NVarChar, 100)]
    public String EquipmentName 
    { 
	    get { return m_sequipmentName; } 
	    set { m_sequipmentName = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 3, "Lab", SqlDbType.NVarChar, 100)]
    public String Lab 
    { 
	    get { return m_slab; } 
	    set { m_slab = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 4, "FeedbackTime", SqlDbType.DateTime, 8)]
    public DateTime  FeedbackTime 
    { 
	    get { return m_dfeedbackTime; } 
	    set { m_dfeedbackTime = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 5, "UserName", SqlDbType.NVarChar, 50)]
    public String UserName 
    { 
	    get { return m_suserName; } 
	    set { m_suserName = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 6, "Feedback", SqlDbType.NVarChar, 100)]
    public String Feedback 
    { 
	    get { return m_sfeedback; } 
	    set { m_sfeedback = value; } 
    }
    /// <summary>
    /// Parameter and column positions are counted separately. This PARAM at position 1 therefore
    /// does not clash with the EquipmentAccessId column at position 1.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 1, "UserID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
    public Guid AdminUserId 
    { 
	    get { return m_gadminUserId; } 
	    set { m_gadminUserId = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string  DefaultCommand { 
        get { return "spGetTroubleFeedback"; } 
    }

    public GetTroubleFeedback()
    {
	m_gequipmentAccessId = Guid.Empty;
	m_sequipmentName = "";
	m_slab = "";
	// Starts at SqlDateTime.MinValue, 1 January 1753, the earliest date a SQL datetime can hold.
	m_dfeedbackTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_suserName = "";
	m_sfeedback = "";
	m_gadminUserId = Guid.Empty;
    }
}



}
