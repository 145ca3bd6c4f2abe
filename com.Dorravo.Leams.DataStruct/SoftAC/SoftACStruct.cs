/*
 * Defines the nested records that commands and replies carry; all but two are laid out with Pack =
 * 1, so their marshaled size is the sum of their fields. ByValTStr strings take SizeConst bytes
 * including the terminating zero, one byte per character under the default ANSI set, so a 101-byte
 * field holds at most 100 characters. Most types pair Init(), which resets fields, with Init(src),
 * which copies by assignment. CARDREGISTRY and ADMINUSERCARDREGISTRY clone their arrays instead,
 * so the copy does not share the source's array.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USERINFO
    {
        public UInt32 card;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string userName;

        public void Init() { card = 0; userName = ""; }
        public void Init(USERINFO src) { this = src; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PROJECTINFO
    {
        public byte type;
        public Guid id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
        public string appointmentId;

        public void Init() { type = 0; id = Guid.Empty; name = ""; appointmentId = ""; }
        public void Init(PROJECTINFO src) { this = src; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LOGONINFO
    {
        public USERINFO userInfo;
        public Guid operationID;
        public SYSTEMTIME logonTime;
        /// <summary>
        /// LOGONINFO marshals to 105 + 16 + 16 + 4 + 1 = 142 bytes.
        /// </summary>
        public UInt32 auto_off_ms;
        public byte warn;

        /// <summary>
        /// SYSTEMTIME is reset with new because that struct has no parameterless Init.
        /// </summary>
        public void Init() { userInfo.Init(); operationID = Guid.Empty; logonTime = new SYSTEMTIME(); auto_off_ms = 0; warn = 0; }
        public void Init(LOGONINFO src) { this = src; }
    }

    /// <summary>
    /// 蓝牙开关机记录
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LOGONINFO_BLE
    {
        /// <summary>
        /// Three 32-bit fields make 12 bytes; there is no Init, and a default value has all three
        /// at zero.
        /// </summary>
        public UInt32 Opentime;
        public UInt32 Userid;
        public UInt32 CloseTime;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FEEDBACK
    {
        public byte equipmentStatus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string comments;

        /// <summary>
        /// Resets the status to EquipmentStatus.GOOD rather than to a raw zero.
        /// </summary>
        public void Init() { equipmentStatus = (byte)EquipmentStatus.GOOD; comments = ""; }
        public void Init(FEEDBACK src) { this = src; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SERIALNUM
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] num;

        /// <summary>
        /// Gives the field the 16-byte array the marshaler copies for it.
        /// </summary>
        public void Init() { num = new byte[16]; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GINAVERSION
    {
        public UInt16 major;
        public UInt16 minor;
        public UInt16 build;
        public UInt16 revision;

        public void Init(GINAVERSION src) { this = src; }

        public override string ToString()
        {
            // Joins the four parts with dots, without padding.
            return String.Format("{0}.{1}.{2}.{3}", major, minor, build, revision);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct APPOINTMENTINFO
    {
        public byte result;//! 0 无预约，1 有预约无下一个用户，2 有预约且有下一个用户
        public byte AuthType;//! 0 预约，1 授权
        /// <summary>
        /// Four 16-byte SYSTEMTIME values put this struct at 2 + 64 + 101 = 167 bytes.
        /// </summary>
        public SYSTEMTIME curBeginTime;
        public SYSTEMTIME curEndTime;
        public SYSTEMTIME nextBeginTime;
        public SYSTEMTIME nextEndTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string nextUserName;

        /// <summary>
        /// Zeroes every field, including all four times, then replaces the null string left by new
        /// with an empty one.
        /// </summary>
        public void Init() { this = new APPOINTMENTINFO(); nextUserName = ""; }
        public void Init(APPOINTMENTINFO src) { this = src; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BALANCEMSG
    {
        public byte showBalance;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string balance;

        public void Init() { showBalance = 0; balance = ""; }
        public void Init(BALANCEMSG src) { this = src; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CARDREGISTRY
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public UInt32[] cards;

        /// <summary>
        /// Ten 32-bit cards make 40 marshaled bytes.
        /// </summary>
        public void Init() { cards = new UInt32[10]; }
        /// <summary>
        /// Cloning gives the copy its own array, so later writes to either side don't reach the
        /// other. src.cards must not be null.
        /// </summary>
        public void Init(CARDREGISTRY src) { cards = (UInt32[])src.cards.Clone(); }
    }

    public struct ADMINUSERCARD
    {
        public UInt32 card;
        public string userName;
        public string password;
    }

    /// <summary>
    /// 特权卡（含用户名、密码）注册表
    /// </summary>
    public struct ADMINUSERCARDREGISTRY
    {
        public ADMINUSERCARD[] cards;

        /// <summary>
        /// Creates 100 default entries, each with card 0 and a null name and password.
        /// </summary>
        public void Init() { cards = new ADMINUSERCARD[100]; }
        /// <summary>
        /// Clone is shallow, but each entry is a struct holding immutable strings, so the copied
        /// entries don't depend on the source's.
        /// </summary>
        public void Init(ADMINUSERCARDREGISTRY src) { cards = (ADMINUSERCARD[])src.cards.Clone(); }
    }

    /// <summary>
    /// 用户名密码登录的用户
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USERINFOMATION
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string loginUserName;
        /// <summary>
        /// 33 bytes hold at most 32 characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string MD5Password;

        public void Init() { loginUserName = ""; MD5Password = ""; }
    }
}
