/*
 * Shared constants: sizes that fix array lengths in the packed structs, port numbers, and one-byte
 * command codes.
 */
using System;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    public static class PSCCommandStruct
    {
        public const Int32 MaxReplyTimeOut = 1500;
        public const Int32 MaxReplyCount = 3;
        public const Int32 MaxCardReg = 10;
        /// <summary>
        /// These are compile-time constants so that SizeConst attributes can use them; changing 100
        /// or 50 resizes LCDBATREGCARDS (400 bytes) and WDBATREGCARDS (1000 bytes) on the wire.
        /// </summary>
        public const Int32 MaxLcdCardReg = 100;
        public const Int32 MaxWdCardReg = 50;
        public const Int32 UdpServerMaxBufferSize = 1024;
        public const Int32 FlashBlockSize = 512;
        /// <summary>
        /// Fixes PROGRAMBUFFER.buffer at 512 bytes, which gives a 516-byte PROGRAMBUFFER.
        /// </summary>
        public const Int32 MaxUpdateProgrambufferSize = 512;
        public const Int32 PCPort = 5102;
        public const Int32 DevicePort = 5101;
        public const Int32 LABDevicePort = 5602;
        public const Int32 MaxKeyBufferLength = 20;

        /* 
         *Controller&IC control command
         * 
         */
        public const byte CMD_LOGINAUTH = 1;
        public const byte CMD_ONOFF = 2;
        public const byte CMD_TIME = 3;

        public const byte CMD_SETIP = 4;
        
        public const byte CMD_GETIP = 5;
        public const byte CMD_RESET = 6;
        public const byte CMD_RD_FLASH = 7;
        public const byte CMD_DEL_RECORD = 8;
        public const byte CMD_REGISTRY = 9;
        public const byte CMD_DEL_REGISTRY = 10;

        public const byte CMD_RG_POINT = 11;

        public const byte CMD_GETSTATUS = 12;
        public const byte CMD_BATREGISTRY = 13;
        public const byte CMD_GETMAC = 14;
        public const byte CMD_SETMAC = 15;
        public const byte CMD_SET_OFFLINE_RECORD = 16;
        public const byte CMD_CLEAR_OFFLINE_RECORD = 17;
        public const byte CMD_DEL_OFFLINE_RECORD = 18;
        public const byte CMD_DEL_ALL_OFFLINE_RECORD = 19;
        public const byte CMD_LCD_LOGINAUTH = 20;
        public const byte CMD_LCD_BATREGISTRY = 21;
        public const byte CMD_SET_INFO = 22;
        public const byte CMD_SET_MODE = 23;
        public const byte CMD_SET_ADMIN_INFO = 24;
        public const byte CMD_START_UPDATE_PROGRAM = 25;
        /*rabbit开始准备升级*/
        public const byte CMD_END_UPDATE_PROGRAM = 26;
        /*升级结束*/
        public const byte CMD_UPDATE_PROGRAM = 27;
        public const byte CMD_READY_UPDATE_PROGRAM = 28;
        /*准备接受数据*/
        public const byte CMD_SET_OFFLINE_RECORD_NUM = 29;
        public const byte CMD_GET_OFFLINE_RECORD = 30;
        public const byte CMD_GET_DATA_BY_ADDR = 31;
        public const byte CMD_SET_VOLUME = 32;
        /// <summary>
        /// No constant takes code 33; 34 follows 32 directly.
        /// </summary>
        public const byte CMD_LCD_VIEW_TEM_HUMI = 34;



        /*网电设备的控制指令*/

        public const byte CMD_WD_BATREG = 52;
        /// <summary>
        /// The WD commands use 52 and 53 and the LCD on/off command uses 56, so no constant here
        /// takes 35 to 51.
        /// </summary>
        public const byte CMD_WD_ONOFF = 53;

        public const byte CMD_LCD_ONOFF = 56;

        //实验室用电插座的管控指令
        public const byte LAB_CMD_SETONOFF = 0x60; //开关
        /// <summary>
        /// In decimal, 0x51 is 81, 0x5C is 92, 0x5F is 95 and 0x60 is 96, which places them above
        /// every other code in this class.
        /// </summary>
        public const byte LAB_CMD_GETRUNSTATUS = 0x5C; //获取系统信息
        public const byte LAB_CMD_SETRUNCONFIG = 0x5F;//配置系统

        public const byte LAB_CMD_SETTIME = 0x51;

    }
}
