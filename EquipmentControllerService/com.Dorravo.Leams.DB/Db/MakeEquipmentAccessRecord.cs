/*
 * Binds one Input parameter, IP as VarChar(20), to spMakeEquipmentAccessRecord. No Output
 * parameters or columns are declared, so no values come back through this class.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class MakeEquipmentAccessRecord
     {
	private String m_sip;

    [Field(FieldAttributeType.PARAM, 1, "IP", SqlDbType.VarChar, 20, ParameterDirection.Input)]
    public String IP 
    { 
	    get { return m_sip; } 
	    set { m_sip = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string DefaultCommand { 
        get { return "spMakeEquipmentAccessRecord"; } 
    }

    public MakeEquipmentAccessRecord()
    {
	m_sip = "";
    }
}



}
