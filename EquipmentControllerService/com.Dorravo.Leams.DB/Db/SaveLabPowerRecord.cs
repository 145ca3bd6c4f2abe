/*
 * Carries the arguments of one spSaveLabPowerRecord call: twelve Input parameters at positions 1
 * to 12 and one Bit output, IsOk, at position 13. The card is declared twice, as the int Card and
 * the NVarChar CardNo, with a UseCardNo flag beside them. The DHCPCode string likewise has a
 * UseDHCP flag next to it. The constructor sets every field to an empty, zero, false or Guid.Empty
 * value.
 */
using System.Data;
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.DB.Db
{
    public class SaveLabPowerRecord
     {
	private String m_sip;
	private int m_ncard;
	private String m_scardNo;
	private bool m_buseCardNo;
	private bool m_bisNew;
	private Guid m_gopenOperationId;
	private Guid m_gcloseOperationId;
	private int m_npowerStatus;
	private int m_nopenId;
	private String m_sappointmentId;
	private String m_sdhcpCode;
	private bool m_buseDHCP;
	private bool m_bisOk;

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
    /// CardNo is NVarChar(50), while Card is a 4-byte int. Both are declared as Input, and the Bit
    /// UseCardNo comes next at position 4.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 3, "CardNo", SqlDbType.NVarChar, 50, ParameterDirection.Input)]
    public String CardNo 
    { 
	    get { return m_scardNo; } 
	    set { m_scardNo = value; } 
    }
    [Field(FieldAttributeType.PARAM, 4, "UseCardNo", SqlDbType.Bit, 1, ParameterDirection.Input)]
    public bool UseCardNo 
    { 
	    get { return m_buseCardNo; } 
	    set { m_buseCardNo = value; } 
    }
    [Field(FieldAttributeType.PARAM, 5, "IsNew", SqlDbType.Bit, 1, ParameterDirection.Input)]
    public bool IsNew 
    { 
	    get { return m_bisNew; } 
	    set { m_bisNew = value; } 
    }
    /// <summary>
    /// OpenOperationId and CloseOperationId are 16-byte UniqueIdentifier inputs. They have the same
    /// type as the PowerOperationId output of GetOpenAuthorization.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 6, "OpenOperationId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
    public Guid OpenOperationId 
    { 
	    get { return m_gopenOperationId; } 
	    set { m_gopenOperationId = value; } 
    }
    [Field(FieldAttributeType.PARAM, 7, "CloseOperationId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input)]
    public Guid CloseOperationId 
    { 
	    get { return m_gcloseOperationId; } 
	    set { m_gcloseOperationId = value; } 
    }
    /// <summary>
    /// PowerStatus is a 4-byte int, the same as the PowerStatus input of SaveOperationRecord.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 8, "PowerStatus", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int PowerStatus 
    { 
	    get { return m_npowerStatus; } 
	    set { m_npowerStatus = value; } 
    }
    [Field(FieldAttributeType.PARAM, 9, "OpenId", SqlDbType.Int, 4, ParameterDirection.Input)]
    public int OpenId 
    { 
	    get { return m_nopenId; } 
	    set { m_nopenId = value; } 
    }
    /// <summary>
    /// VarChar(50), the same type and size as the AppointmentID output of GetOpenAuthorization.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 10, "AppointmentId", SqlDbType.VarChar, 50, ParameterDirection.Input)]
    public String AppointmentId 
    { 
	    get { return m_sappointmentId; } 
	    set { m_sappointmentId = value; } 
    }
    [Field(FieldAttributeType.PARAM, 11, "DHCPCode", SqlDbType.VarChar, 20, ParameterDirection.Input)]
    public String DHCPCode 
    { 
	    get { return m_sdhcpCode; } 
	    set { m_sdhcpCode = value; } 
    }
    /// <summary>
    /// The attribute names the parameter UseDHCPCode while the property is UseDHCP. Only the
    /// attribute carries the parameter name.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 12, "UseDHCPCode", SqlDbType.Bit, 1, ParameterDirection.Input)]
    public bool UseDHCP 
    { 
	    get { return m_buseDHCP; } 
	    set { m_buseDHCP = value; } 
    }
    /// <summary>
    /// The one Output parameter, after twelve inputs. The constructor starts it at false.
    /// </summary>
    [Field(FieldAttributeType.PARAM, 13, "IsOk", SqlDbType.Bit, 1, ParameterDirection.Output)]
    public bool IsOk 
    { 
	    get { return m_bisOk; } 
	    set { m_bisOk = value; } 
    }
    
    [Field(FieldAttributeType.COMMAND)]
    public string DefaultCommand { 
        get { return "spSaveLabPowerRecord"; } 
    }

    public SaveLabPowerRecord()
    {
	m_sip = "";
	m_ncard = 0;
	m_scardNo = "";
	m_buseCardNo = false;
	m_bisNew = false;
	m_gopenOperationId = Guid.Empty;
	m_gcloseOperationId = Guid.Empty;
	m_npowerStatus = 0;
	m_nopenId = 0;
	m_sappointmentId = "";
	m_sdhcpCode = "";
	m_buseDHCP = false;
	m_bisOk = false;
    }
}



}
