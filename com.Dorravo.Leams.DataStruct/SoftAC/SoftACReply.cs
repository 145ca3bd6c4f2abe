/*
 * Declares the reply structs built for each command. They are laid out sequentially with Pack = 1,
 * so the marshaled bytes have no padding and each size is the plain sum of its fields. Every
 * struct starts with a one-byte reply code. Its Init resets every field, calling the nested
 * structs' own Init. A processor creates a reply, calls Init, fills in fields and hands it to
 * StructConvert.StructToBytes.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD
    {
        public byte reply;

        public void Init() { reply = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_AUTH
    {
        public byte reply;
        /// <summary>
        /// USERINFO marshals to 105 bytes and PROJECTINFO to 169, so with the two single bytes this
        /// reply is 276 bytes.
        /// </summary>
        public USERINFO userInfo;
        public PROJECTINFO lastProject;
        public byte useTwoReadCard;

        public void Init() { reply = 0; userInfo.Init(); lastProject.Init(); useTwoReadCard = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_ON
    {
        public byte reply;
        public LOGONINFO logonInfo;

        public void Init() { reply = 0; logonInfo.Init(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_GET_CARDREG
    {
        public byte reply;
        public CARDREGISTRY cards;

        public void Init() { reply = 0; cards.Init(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_GET_LOGSTATUS
    {
        public byte reply;
        public byte status;

        public void Init() { reply = 0; status = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_GET_IP_ADDRESS
    {
        public byte reply;
        public UInt32 ipAddress;

        public void Init() { reply = 0; ipAddress = 0; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_COMMAND_GETVERSION
    {
        public byte reply;
        public GINAVERSION version;

        /// <summary>
        /// GINAVERSION has no parameterless Init, so a new value is used to zero all four version
        /// parts.
        /// </summary>
        public void Init() { reply = 0; version = new GINAVERSION(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_GET_APPOINTMENTINFO
    {
        public byte reply;
        public APPOINTMENTINFO appointmentInfo;
        public BALANCEMSG balanceMsg;

        public void Init() { reply = 0; appointmentInfo.Init(); balanceMsg.Init(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_EQUIPMENTKEY
    {
        public byte reply;
        /// <summary>
        /// A Guid marshals as 16 bytes, which makes this reply 17 bytes; Init leaves Guid.Empty
        /// here until a value is set.
        /// </summary>
        public Guid equipmentID;

        public void Init() { reply = 0; equipmentID = Guid.Empty; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_GETEQUIPMENTUSERS
    {
        public byte reply;
        public UInt16 totalUsers;
        /// <summary>
        /// With Pack = 1 the struct marshals to 1 + 2 + 1017 = 1020 bytes. Init allocates exactly
        /// SizeConst bytes, the length the marshaler copies for this array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1017)]
        public byte[] users;//! 卡号(4字节) + 用户名('\0'结尾)，依次排列

        public void Init() { reply = 0; totalUsers = 0; users = new byte[1017]; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_CMD_ADMINUSERCARDREGISTRY
    {
        public byte reply;
        public UInt16 nextAdminUserCardNo;
        public UInt16 totalAdminUserCards;
        /// <summary>
        /// The header fields take 5 bytes, so with this buffer the struct is again 1020 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1015)]
        public byte[] buffer;//! 卡号(4字节) + 用户名('\0'结尾) + 密码('\0'结尾)，依次排列

        public void Init() { reply = 0; nextAdminUserCardNo = 0; totalAdminUserCards = 0; buffer = new byte[1015]; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REPLY_COMMAND_GETUPDATEGINA
    {
        public byte reply;
        public UInt32 totalBufferLen;
        /// <summary>
        /// 1 + 4 + 10235 makes this reply 10240 bytes. totalBufferLen is carried separately because
        /// the marshaled array has a fixed size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10235)]
        public byte[] buffer;

        public void Init() { reply = 0; totalBufferLen = 0; buffer = new byte[10235]; }
    }
}
