/*
 * Holds the inputs and the result of spIsAdminUser. IP and Card go in at positions 1 and 2, and
 * the Bit output IsOK comes back at position 3. The constructor starts IP empty, Card at 0 and
 * IsOK at false.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class IsAdminUser
     {
	private String m_sip;
	private int m_ncard;
	private bool m_bisOK;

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
    /// <summary>
    /// A Bit output of size 1, mapped to bool. It reads false until something assigns it.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 3, "IsOK", SqlDbType.Bit, 1, ParameterDirection.Output)]
    public bool IsOK 
    { 
	    get { return m_bisOK; } 
	    set { m_bisOK = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string DefaultCommand { 
        get { return "spIsAdminUser"; } 
    }

    public IsAdminUser()
    {
	m_sip = "";
	m_ncard = 0;
	m_bisOK = false;
    }
}



}
