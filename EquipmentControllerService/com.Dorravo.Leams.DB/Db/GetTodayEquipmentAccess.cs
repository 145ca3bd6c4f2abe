/*
 * Describes one result row of the spGetTodayEquipmentAccess command, together with the one input
 * it takes. Twenty-two properties are tagged COLUMN at positions 1 to 22, each with a SQL type and
 * size. AdminUserId is tagged as an Input PARAM at position 1, because column and parameter
 * positions form separate sequences. DefaultCommand supplies the command name. The constructor
 * sets every field: strings empty, flags false, numbers 0, ids Guid.Empty and the three dates to
 * the SQL datetime minimum. A fresh instance therefore has no null strings and no dates a SQL
 * datetime cannot store.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetTodayEquipmentAccess
     {
	private String m_sequipmentName;
	private String m_slab;
	private DateTime m_dopenTime;
	private String m_sopenUserName;
	private DateTime m_dcloseTime;
	private String m_scloseUserName;
	private DateTime m_dduration;
	private bool m_bisStranger;
	private String m_sprojectName;
	private int m_nstatus;
	private int m_nprojectType;
	private String m_sfeedbackComments;
	private Guid m_gid;
	private bool m_bisAdmin;
	private Guid m_guserId;
	private String m_sappointmentId;
	private bool m_blebsUpdated;
	private String m_slebsUsedRecordId;
	private String m_sremark;
	private String m_sopenUserDirector;
	private bool m_bisSample;
	private int m_nsample;
	private Guid m_gadminUserId;

    /// <summary>
    /// Column positions run from 1 to 22 without gaps. A new column needs the next position, plus a
    /// SqlDbType and size for the result column it reads.
    /// </summary>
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
    public DateTime  OpenTime 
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
    [Field(FieldAttributeType.COLUMN, 5, "CloseTime", SqlDbType.DateTime, 8)]
    public DateTime  CloseTime 
    { 
	    get { return m_dcloseTime; } 
	    set { m_dcloseTime = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 6, "CloseUserName", SqlDbType.NVarChar, 50)]
    public String CloseUserName 
    { 
	    get { return m_scloseUserName; } 
	    set { m_scloseUserName = value; } 
    }
    /// <summary>
    /// Duration is typed DateTime (SqlDbType.DateTime, 8 bytes), so callers receive a DateTime, not
    /// a TimeSpan or a count.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 7, "Duration", SqlDbType.DateTime, 8)]
    public DateTime  Duration 
    { 
	    get { return m_dduration; } 
	    set { m_dduration = value; } 
    }
    /// <summary>
    /// Bit columns of size 1 map to bool. IsStranger, IsAdmin, LebsUpdated and IsSample all use
    /// this shape.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 8, "IsStranger", SqlDbType.Bit, 1)]
    public bool IsStranger 
    { 
	    get { return m_bisStranger; } 
	    set { m_bisStranger = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 9, "ProjectName", SqlDbType.NVarChar, 100)]
    public String ProjectName 
    { 
	    get { return m_sprojectName; } 
	    set { m_sprojectName = value; } 
    }
    /// <summary>
    /// Status and ProjectType are plain 4-byte ints. Nothing in this class gives their values any
    /// meaning.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 10, "Status", SqlDbType.Int, 4)]
    public int Status 
    { 
	    get { return m_nstatus; } 
	    set { m_nstatus = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 11, "ProjectType", SqlDbType.Int, 4)]
    public int ProjectType 
    { 
	    get { return m_nprojectType; } 
	    set { m_nprojectType = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 12, "FeedbackComments", SqlDbType.NVarChar, 100)]
    public String FeedbackComments 
    { 
	    get { return m_sfeedbackComments; } 
	    set { m_sfeedbackComments = value; } 
    }
    /// <summary>
    /// Id and UserId are both UniqueIdentifier columns of 16 bytes, the size of a Guid.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 13, "ID", SqlDbType.UniqueIdentifier, 16)]
    public Guid Id 
    { 
	    get { return m_gid; } 
	    set { m_gid = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 14, "IsAdmin", SqlDbType.Bit, 1)]
    public bool IsAdmin 
    { 
	    get { return m_bisAdmin; } 
	    set { m_bisAdmin = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 15, "UserID", SqlDbType.UniqueIdentifier, 16)]
    public Guid UserId 
    { 
	    get { return m_guserId; } 
	    set { m_guserId = value; } 
    }
    /// <summary>
    /// AppointmentId is non-Unicode VarChar(50), while the name and remark columns use NVarChar.
    /// The AppointmentID output of GetOpenAuthorization has the same VarChar(50) type.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 16, "AppointmentId", SqlDbType.VarChar, 50)]
    public String AppointmentId 
    { 
	    get { return m_sappointmentId; } 
	    set { m_sappointmentId = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 17, "LebsUpdated", SqlDbType.Bit, 1)]
    public bool LebsUpdated 
    { 
	    get { return m_blebsUpdated; } 
	    set { m_blebsUpdated = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 18, "LebsUsedRecordID", SqlDbType.VarChar, 50)]
    public String LebsUsedRecordId 
    { 
	    get { return m_slebsUsedRecordId; } 
	    set { m_slebsUsedRecordId = value; } 
    }
    /// <summary>
    /// Remark allows 250 characters. That is more than the 100 of FeedbackComments and the 50 of
    /// the user-name columns.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 19, "Remark", SqlDbType.NVarChar, 250)] 
    public String Remark 
    { 
	    get { return m_sremark; } 
	    set { m_sremark = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 20, "OpenUserDirector", SqlDbType.NVarChar, 50)] 
    public String OpenUserDirector 
    { 
	    get { return m_sopenUserDirector; } 
	    set { m_sopenUserDirector = value; } 
    }
    [Field(FieldAttributeType.COLUMN, 21, "IsSample", SqlDbType.Bit, 1)]
    public bool IsSample 
    { 
	    get { return m_bisSample; } 
	    set { m_bisSample = value; } 
    }
    /// <summary>
    /// The column is named SampleNum while the field is m_nsample. Only the attribute carries the
    /// column name.
    /// </summary>
    [Field(FieldAttributeType.COLUMN, 22, "SampleNum", SqlDbType.Int, 4)] 
    public int SampleNum 
    { 
	    get { return m_nsample; } 
	    set { m_nsample = value; } 
    }
    /// <summary>
    /// This is the only input, tagged PARAM at position 1, so it sits apart from the COLUMN at
    /// position 1. Its name UserID is also the name of the UserId column at position 15. The two
    /// are told apart only by kind, PARAM versus COLUMN.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 1, "UserID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
    public Guid AdminUserId 
    { 
	    get { return m_gadminUserId; } 
	    set { m_gadminUserId = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string  DefaultCommand { 
        get { return "spGetTodayEquipmentAccess"; } 
    }

    public GetTodayEquipmentAccess()
    {
	m_sequipmentName = "";
	m_slab = "";
	// Each DateTime starts at SqlDateTime.MinValue, 1 January 1753, the lowest SQL datetime value.
	// DateTime's default of year 1 lies below that.
	m_dopenTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_sopenUserName = "";
	m_dcloseTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_scloseUserName = "";
	m_dduration = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_bisStranger = false;
	m_sprojectName = "";
	m_nstatus = 0;
	m_nprojectType = 0;
	m_sfeedbackComments = "";
	m_gid = Guid.Empty;
	m_bisAdmin = false;
	m_guserId = Guid.Empty;
	m_sappointmentId = "";
	m_blebsUpdated = false;
	m_slebsUsedRecordId = "";
	m_sremark = "";
	m_sopenUserDirector = "";
	m_bisSample = false;
	m_nsample = 0;
	// AdminUserId stays Guid.Empty until a caller assigns it.
	m_gadminUserId = Guid.Empty;
    }
}



}
