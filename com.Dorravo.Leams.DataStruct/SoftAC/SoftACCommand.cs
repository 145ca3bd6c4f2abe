/*
 * Defines the fixed binary layouts of commands exchanged with the computer controllers. They fall
 * into two groups: commands the controller sends to the server, and commands the server sends for
 * remote control. Pack = 1 removes all padding, so each struct marshals as its fields back to back
 * after a leading command byte, and each Init sets that code and clears the rest. The offline
 * commands wrap an online command together with a SYSTEMTIME, so they carry two command bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    #region 电脑控制器 -> 服务器

    /// <summary>
    /// Layout is 1 command byte, 4 card bytes, the PROJECTINFO bytes and a 16-byte Guid, in that
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_ON
    {
        public byte cmd;
        public UInt32 card;
        public PROJECTINFO project;
        public Guid operationID;

        /// <summary>
        /// Init must be called on a variable or field, not on a copy, because it changes the struct
        /// in place; project.Init likewise works on the field itself.
        /// </summary>
        public void Init() { cmd = 1; card = 0; project.Init(); operationID = Guid.Empty; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_OFF
    {
        public byte cmd;
        public UInt32 card;
        public FEEDBACK feedback;
        public Guid operationID;

        public void Init() { cmd = 2; card = 0; feedback.Init(); operationID = Guid.Empty; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_AUTHENTICATION
    {
        public byte cmd;
        public UInt32 card;

        /// <summary>
        /// 5 bytes on the wire: the command byte followed by the 4-byte card.
        /// </summary>
        public void Init() { cmd = 3; card = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_ON_OFFLINE
    {
        public byte cmd;
        public COMMAND_ON onCmd;
        public SYSTEMTIME onTime;

        /// <summary>
        /// The outer cmd comes from the Command enum, while onCmd.Init gives the inner command its
        /// own code.
        /// </summary>
        public void Init() { cmd = (byte)Command.COMMAND_ON_OFFLINE; onCmd.Init(); onTime = new SYSTEMTIME(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_OFF_OFFLINE
    {
        public byte cmd;
        public COMMAND_OFF offCmd;
        public SYSTEMTIME offTime;

        public void Init() { cmd = (byte)Command.COMMAND_OFF_OFFLINE; offCmd.Init(); offTime = new SYSTEMTIME(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GET_CARDREG
    {
        public byte cmd;

        public void Init() { cmd = 7; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_REGISTRY
    {
        public byte cmd;
        public SERIALNUM serialNum;

        public void Init(byte[] serialNum)
        {
            cmd = 10;
            this.serialNum.Init();
            // Copies as many key bytes as fit. A shorter key leaves the remaining num bytes as
            // serialNum.Init set them; a longer one is cut to num's length.
            Array.Copy(serialNum, this.serialNum.num, Math.Min(serialNum.Length, this.serialNum.num.Length));
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_UNREGISTRY
    {
        public byte cmd;

        public void Init() { cmd = 11; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GETEQUIPMENTUSERS
    {
        public byte cmd;
        /// <summary>
        /// Index of the first user wanted, which the server uses to page through the equipment's
        /// users.
        /// </summary>
        public UInt16 nextUserNo;

        public void Init() { cmd = 12; nextUserNo = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GETVERSION
    {
        public byte cmd;

        public void Init() { cmd = 13; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GETUPDATEGINA
    {
        public byte cmd;
        public UInt32 nextBufferPos;

        public void Init() { cmd = 14; nextBufferPos = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GET_APPOINTMENTINFO
    {
        public byte cmd;
        public Guid operationID;

        public void Init() { cmd = 15; operationID = Guid.Empty; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_AUTHENTICATION_BY_PASSWORD
    {
        public byte cmd;
        public UInt32 card;
        /// <summary>
        /// ByValTStr with SizeConst 33 reserves a fixed 33-character field; a longer string is cut
        /// to 32 characters plus the terminator when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string pwd;

        public void Init() { cmd = 16; card = 0; pwd = ""; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_AUTHENTICATION_BY_USER_PWD
    {
        public byte cmd;
        /// <summary>
        /// Both names use fixed 101-character fields, so the struct size does not depend on the
        /// strings' lengths.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string userName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string password;

        public void Init() { cmd = 17; userName = ""; password = ""; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GET_ADMINUSERCARDREGISTRY
    {
        public byte cmd;
        public UInt16 nextAdminUserCardNo;

        public void Init() { cmd = 19; nextAdminUserCardNo = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_OFF_WITH_SAMPLE
    {
        public byte cmd;
        public UInt32 card;
        public FEEDBACK feedback;
        public Guid operationID;
        /// <summary>
        /// The server reads any non-zero value as a sample.
        /// </summary>
        public byte isSample;
        public UInt32 sampleNum;

        public void Init() { cmd = 24; card = 0; feedback.Init(); operationID = Guid.Empty; isSample = 0; sampleNum = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_OFF_OFFLINE_WITH_SAMPLE
    {
        public byte cmd;
        /// <summary>
        /// Wraps the with-sample off command, so the store can pass isSample and sampleNum through
        /// when saving offline.
        /// </summary>
        public COMMAND_OFF_WITH_SAMPLE offCmd;
        public SYSTEMTIME offTime;

        public void Init() { cmd = (byte)Command.COMMAND_OFF_OFFLINE_WITH_SAMPLE; offCmd.Init(); offTime = new SYSTEMTIME(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_EQUIPMENTKEY
    {
        public byte cmd;

        public void Init() { cmd = 0x1a; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_SEND_LOGSTATUS
    {
        public byte cmd;
        public byte status;

        public void Init() { cmd = 0x1c; status = 0; }
    }

    #endregion

    #region 服务器 -> 电脑控制器（远程控制）

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_CARDREGISTRY
    {
        public byte cmd;
        public CARDREGISTRY cards;

        public void Init() { cmd = 0x06; cards.Init(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_REMOTE_SHUTDOWN
    {
        public byte cmd;

        public void Init() { cmd = 0x08; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GET_LOGSTATUS
    {
        public byte cmd;

        public void Init() { cmd = 0x09; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_ADMINUSERCARDREGISTRY
    {
        public byte cmd;
        public UInt16 nextAdminUserCardNo;
        public UInt16 totalAdminUserCards;
        /// <summary>
        /// The struct totals 1 + 2 + 2 + 1015 = 1020 bytes. ByValArray marshaling needs buffer to
        /// be exactly 1015 long, which Init ensures.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1015)]
        public byte[] buffer;

        public void Init() { cmd = 0x12; nextAdminUserCardNo = 0; totalAdminUserCards = 0; buffer = new byte[1015]; }
    }

    /// <summary>
    /// 设置离线授权记录（删除记录 COMMAND_DEL_OFFLINE_RECORD 同样布局）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_SET_OFFLINE_RECORD
    {
        public byte cmd;
        public UInt16 num;
        /// <summary>
        /// Same 1020-byte total as the admin card command (1 + 2 + 1017); any replacement data
        /// array must also be 1017 long.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1017)]
        public byte[] data;

        public void Init() { cmd = 0x15; num = 0; data = new byte[1017]; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_DEL_OFFLINE_RECORD
    {
        public byte cmd;
        public UInt16 num;
        /// <summary>
        /// Whoever fills this struct sets cmd and allocates data at exactly 1017 bytes; a default
        /// instance has a null data array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1017)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_CLEAR_OFFLINE_RECORD
    {
        public byte cmd;

        public void Init() { cmd = 0x17; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_GET_IP_ADDRESS
    {
        public byte cmd;

        public void Init() { cmd = 0x1b; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMAND_REMOTE_OPEN
    {
        public byte cmd;
        /// <summary>
        /// Carries both a LOGONINFO and a PROJECTINFO; Init resets both along with the command
        /// code.
        /// </summary>
        public LOGONINFO logoInfo;
        public PROJECTINFO projectInfo;

        public void Init() { cmd = 0x20; logoInfo.Init(); projectInfo.Init(); }
    }

    #endregion
}
