/*
 * Carries times in two forms. SYSTEMTIME is eight 16-bit fields sent inside commands. SystemTime
 * is a class around one DateTime that converts to and from SYSTEMTIME, measures spans, compares
 * and formats. Conversion from SYSTEMTIME turns an impossible set of fields into DateTime.MinValue
 * instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct
{
    /// <summary>
    /// Win32 SYSTEMTIME（16字节），在命令中传输
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SYSTEMTIME
    {
        public UInt16 wYear;
        public UInt16 wMonth;
        public UInt16 wDayOfWeek;
        public UInt16 wDay;
        public UInt16 wHour;
        public UInt16 wMinute;
        public UInt16 wSecond;
        public UInt16 wMilliseconds;

        public void Init(SYSTEMTIME src)
        {
            this = src;
        }

        public override string ToString()
        {
            // wDayOfWeek and wMilliseconds are not printed, and an all-zero value prints zeros in
            // every position.
            return String.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", wYear, wMonth, wDay, wHour, wMinute, wSecond);
        }
    }

    /// <summary>
    /// 时间类：SYSTEMTIME 与本地时间之间的转换和计算
    /// </summary>
    public class SystemTime
    {
        private DateTime _time;

        public SystemTime()
        {
            // DateTime.MinValue converts through GetAsSystemTime to year 1, month 1, day 1, not to
            // an all-zero SYSTEMTIME.
            _time = DateTime.MinValue;
        }

        public SystemTime(SYSTEMTIME time)
        {
            Init(time);
        }

        public void GetLocalTime()
        {
            _time = DateTime.Now;
        }

        public void Init(SYSTEMTIME time)
        {
            try
            {
                // wDayOfWeek is ignored here; DateTime works out the weekday from the date.
                _time = new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond, time.wMilliseconds);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Any out-of-range field, such as month 0 in a zeroed SYSTEMTIME, leaves MinValue
                // in place.
                _time = DateTime.MinValue;
            }
        }

        public void Init(SystemTime time)
        {
            _time = time._time;
        }

        public void Init(DateTime time)
        {
            _time = time;
        }

        public SYSTEMTIME GetAsSystemTime()
        {
            SYSTEMTIME time = new SYSTEMTIME();
            time.wYear = (UInt16)_time.Year;
            time.wMonth = (UInt16)_time.Month;
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, matching SYSTEMTIME's
            // numbering.
            time.wDayOfWeek = (UInt16)_time.DayOfWeek;
            time.wDay = (UInt16)_time.Day;
            time.wHour = (UInt16)_time.Hour;
            time.wMinute = (UInt16)_time.Minute;
            time.wSecond = (UInt16)_time.Second;
            time.wMilliseconds = (UInt16)_time.Millisecond;
            return time;
        }

        /// <summary>
        /// 与 time 相差的天、小时、分钟、秒
        /// </summary>
        public void GetSpanTime(SystemTime time, ref UInt32 day, ref UInt32 hour, ref UInt32 min, ref UInt32 sec)
        {
            // Duration makes the span non-negative, so argument order doesn't matter, and
            // milliseconds are dropped. A span of 26 h 3 min 4 s yields day 1, hour 2, min 3, sec
            // 4.
            TimeSpan span = (_time - time._time).Duration();
            day = (UInt32)span.Days;
            hour = (UInt32)span.Hours;
            min = (UInt32)span.Minutes;
            sec = (UInt32)span.Seconds;
        }

        public int CompareTo(SystemTime time)
        {
            // Returns a negative, zero or positive value by comparing tick counts.
            return _time.CompareTo(time._time);
        }

        public override string ToString()
        {
            return _time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
