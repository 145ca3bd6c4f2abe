/*
 * Eight 16-bit calendar fields, 16 bytes packed, stored as year, month, weekday, day, hour,
 * minute, second and milliseconds.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
     [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LAB_DATETIME
    {
         public UInt16 wYear;  //2013  ...
        public UInt16 wMonth;//1 ~ 12
        /// <summary>
        /// Weekday sits between month and day, so a conversion to DateTime has to skip it rather
        /// than read the fields in sequence.
        /// </summary>
        public UInt16 wDayOfWeek;//0 ~ 6，0表示周日
        public UInt16 wDay;//1 ~ 31
        public UInt16 wHour;//0 ~ 23
        public UInt16 wMinute;//0 ~ 59
        public UInt16 wSecond;//0 ~ 59
        public UInt16 wMilliseconds;//取值范围：0 ~ 999，单位：ｍｓ
    }
}
