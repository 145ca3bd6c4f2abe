/*
 * Holds a local and a remote SystemTime; Load fills the local one from the clock and copies it
 * into the remote one. UpdateTimeBase has an empty body, and both GetCurrentServerTime overloads
 * simply read the local clock.
 */
using com.Dorravo.Leams.DataStruct;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 时间基准
    /// </summary>
    public class TimeBaseLine
    {
        private SystemTime _localTime = null;
        private SystemTime _remoteTime = null;

        public TimeBaseLine()
        {
            _localTime = new SystemTime();
            _remoteTime = new SystemTime();
        }

        public void UpdateTimeBase(SystemTime remoteTime)
        {
        }

        public bool Load()
        {
            //时间加载
            _localTime.GetLocalTime();
            _remoteTime.Init(_localTime);

            return true;
        }

        public void GetCurrentServerTime(ref SystemTime time)
        {
            time.GetLocalTime();
        }

        public void GetCurrentServerTime(ref SYSTEMTIME time)
        {
            // Wraps the struct in a SystemTime, fills it through the other overload and copies the
            // result back through the ref parameter.
            SystemTime tmpTime = new SystemTime(time);
            GetCurrentServerTime(ref tmpTime);
            time.Init(tmpTime.GetAsSystemTime());
        }
    }
}
