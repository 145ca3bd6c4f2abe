/*
 * Supplies the current time, read from the local clock, in either SystemTime or SYSTEMTIME form.
 * Load records the local time and initializes the remote time from it, and UpdateTimeBase changes
 * neither.
 */
using com.Dorravo.Leams.DataStruct;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class TimeBaseLine
    {
        private SystemTime _localTime;
        private SystemTime _remoteTime;

        public TimeBaseLine()
        {
            _localTime = new SystemTime();
            _remoteTime = new SystemTime();
        }

        public void UpdateTimeBase(SystemTime remoteTime)
        {
            //LocalTime返回采集卡时，需要对返回值进行调整，否则返回为G8系统时间。
            //目前改为从采集卡返回当前采集卡的系统时间，客户端进行hDR时间转换。
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool Load()
        {

            _localTime.GetLocalTime();
            _remoteTime.Init(_localTime);
            return true;
        }
        public void GetCurrentServerTime(ref SystemTime time)
        {
            time.GetLocalTime();
        }
        /// <summary>
        /// Wraps the SYSTEMTIME in a SystemTime, fills it from the local clock, and copies the
        /// result back into the caller's struct through ref.
        /// </summary>
        public void GetCurrentServerTime(ref SYSTEMTIME time)
        {
            SystemTime systemTime = new SystemTime(time);
            GetCurrentServerTime(ref systemTime);
            time.Init(systemTime.GetAsSystemTime());
        }
    }
}
