/*
 * Carries the arguments and results of one call to the spGetOpenAuthorization command. Each
 * property has a Field attribute that gives its parameter position, name, SQL type, size and
 * direction, and DefaultCommand is tagged as the command. The four Input properties (IP, Card,
 * OpenId, AnticipatingMinutes) are set before the call, and the twelve Output properties are read
 * after it. The constructor gives every field a value its declared SQL type accepts, so a fresh
 * instance holds no null strings and no date outside the SQL datetime range.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class GetOpenAuthorization
     {
	private String m_sip;
	private int m_ncard;
	private int m_nopenId;
	private int m_nanticipatingMinutes;
	private int m_nresult;
	private String m_sremark;
	private int m_ninterval;
	private int m_nautoOff;
	private int m_nduration;
	private int m_nwarnOff;
	private String m_sappointmentId;
	private int m_nhasEndTime;
	private DateTime m_dendTime;
	private int m_nisAutoShutdownPower;
	private String m_suserName;
	private Guid m_gpowerOperationId;

    /// <summary>
    /// Positions count from 1 and run to 16 without gaps, across inputs and outputs together. A new
    /// parameter needs the next free position and its own Field attribute.
    /// </summary>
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
    [Field(FieldAttributeType.PARAM, 3, "OpenID", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int OpenId 
    { 
	    get { return m_nopenId; } 
	    set { m_nopenId = value; } 
    }
    [Field(FieldAttributeType.PARAM, 4, "anticipatingMinutes", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int AnticipatingMinutes 
    { 
	    get { return m_nanticipatingMinutes; } 
	    set { m_nanticipatingMinutes = value; } 
    }
    /// <summary>
    /// Output parameters start here at position 5, and every parameter after this one is also
    /// Output. Positions 5 through 16 are therefore the values to read once the command has run.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 5, "Result", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int Result 
    { 
	    get { return m_nresult; } 
	    set { m_nresult = value; } 
    }
    [Field(FieldAttributeType.PARAM, 6, "Remark", SqlDbType.NVarChar, 250, ParameterDirection.Output)]
    public String Remark 
    { 
	    get { return m_sremark; } 
	    set { m_sremark = value; } 
    }
    [Field(FieldAttributeType.PARAM, 7, "Interval", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int Interval 
    { 
	    get { return m_ninterval; } 
	    set { m_ninterval = value; } 
    }
    [Field(FieldAttributeType.PARAM, 8, "AutoOff", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int AutoOff 
    { 
	    get { return m_nautoOff; } 
	    set { m_nautoOff = value; } 
    }
    [Field(FieldAttributeType.PARAM, 9, "Duration", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int Duration 
    { 
	    get { return m_nduration; } 
	    set { m_nduration = value; } 
    }
    [Field(FieldAttributeType.PARAM, 10, "WarnOff", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int WarnOff 
    { 
	    get { return m_nwarnOff; } 
	    set { m_nwarnOff = value; } 
    }
    [Field(FieldAttributeType.PARAM, 11, "AppointmentID", SqlDbType.VarChar, 50, ParameterDirection.Output)]
    public String AppointmentId 
    { 
	    get { return m_sappointmentId; } 
	    set { m_sappointmentId = value; } 
    }
    /// <summary>
    /// HasEndTime is declared as a 4-byte Int, not a Bit. Callers get a number, not a bool.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 12, "hasEndTime", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int HasEndTime 
    { 
	    get { return m_nhasEndTime; } 
	    set { m_nhasEndTime = value; } 
    }
    [Field(FieldAttributeType.PARAM, 13, "EndTime", SqlDbType.DateTime, 8, ParameterDirection.Output)]
    public DateTime EndTime 
    { 
	    get { return m_dendTime; } 
	    set { m_dendTime = value; } 
    }
    /// <summary>
    /// The attribute names the parameter IsClosePower, while the property is IsAutoShutdownPower.
    /// The two names are set separately, so renaming one leaves the other unchanged.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 14, "IsClosePower", SqlDbType.Int, 4, ParameterDirection.Output)]
    public int IsAutoShutdownPower 
    { 
	    get { return m_nisAutoShutdownPower; } 
	    set { m_nisAutoShutdownPower = value; } 
    }
    [Field(FieldAttributeType.PARAM, 15, "UserName", SqlDbType.NVarChar, 50, ParameterDirection.Output)]
    public String UserName 
    { 
	    get { return m_suserName; } 
	    set { m_suserName = value; } 
    }
    [Field(FieldAttributeType.PARAM, 16, "PowerOperationID", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Output)]
    public Guid PowerOperationId 
    { 
	    get { return m_gpowerOperationId; } 
	    set { m_gpowerOperationId = value; } 
    }
    
    /// <summary>
    /// Tags the command name. The getter returns a fixed string and has no setter, so every
    /// instance names the same command.
    /// </summary>
    [Field(FieldAttributeType.COMMAND)]
    public string DefaultCommand { 
        get { return "spGetOpenAuthorization"; } 
    }

    public GetOpenAuthorization()
    {
	m_sip = "";
	m_ncard = 0;
	m_nopenId = 0;
	m_nanticipatingMinutes = 0;
	m_nresult = 0;
	m_sremark = "";
	m_ninterval = 0;
	m_nautoOff = 0;
	m_nduration = 0;
	m_nwarnOff = 0;
	m_sappointmentId = "";
	m_nhasEndTime = 0;
	// SqlDateTime.MinValue is 1 January 1753, the earliest value a SQL datetime holds. DateTime's
	// own default of year 1 falls below that range.
	m_dendTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
	m_nisAutoShutdownPower = 0;
	m_suserName = "";
	m_gpowerOperationId = Guid.Empty;
    }
}



}
