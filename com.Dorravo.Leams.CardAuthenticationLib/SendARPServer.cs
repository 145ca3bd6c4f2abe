/*
 * Runs a background thread that sends an ARP request every 60 seconds, or at once when Update is
 * called, alternating between two IPv4 addresses given as dotted strings. Run waits on the
 * shutdown and update events with a timeout, and each wake-up by timeout or update calls
 * SendARPPacket. Stop sets the shutdown event to end the loop. Run resets that event on exit so
 * the same instance can run again. The MAC address returned by SendARP is not read.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class SendARPServer : MyThread
    {
        ManualResetEvent _shutdownEvent;
        ManualResetEvent _updateEvent;

        private int _milliseconds;
        private int _destIp;
        private int _drIp;
        private bool _isLoop;

        [DllImport("Iphlpapi.dll", EntryPoint = "SendARP")]
        extern static Int32 SendARP(Int32 dest, Int32 host, ref Int64 mac, ref Int32 length);

        [DllImport("Ws2_32.dll", EntryPoint = "inet_addr")]
        extern static Int32 inet_addr(string ip);

        public SendARPServer(string destIp, string drIp)
        {
            // inet_addr turns the dotted string into the Int32 form that SendARP takes as its
            // address.
            _destIp = inet_addr(destIp);
            _drIp = inet_addr(drIp);
            // 60 × 1000 × 1 = 60000 ms, the interval between sends when no Update arrives.
            _milliseconds = 60 * 1000 * 1;
            _isLoop = true;
            _shutdownEvent = new ManualResetEvent(false);
            _updateEvent = new ManualResetEvent(false);
        }

        public void Update()
        {
            _updateEvent.Set();
        }

        public void Stop()
        {
            _shutdownEvent.Set();
        }

        protected override void Run()
        {
            Output.OutputLog(String.Format("SendARPServer.Run() - Start..."));
            // Drops any Update request made before the loop starts.
            _updateEvent.Reset();
            WaitHandle[] events = new WaitHandle[] { _shutdownEvent, _updateEvent };

            while (true)
            {
                try
                {
                    // The shutdown event is at index 0, so if both events are set, WaitAny reports
                    // shutdown and the loop exits.
                    int n = WaitHandle.WaitAny(events, _milliseconds);
                    if (n == 0)//Shutdown
                    {
                        break;
                    }
                    else if (n == 1 || n == WaitHandle.WaitTimeout)//Update
                    {
                        // Reset before sending, so an Update that arrives during the send causes
                        // another pass.
                        _updateEvent.Reset();
                        // SendARPPacket's result is always false here, so only shutdown ends the
                        // loop.
                        if (SendARPPacket())
                        {
                            break;
                        }
                    }
                    else
                    {
                        throw new ExceptionEx("WaitHandle.WaitAny", "未知信号量");
                    }
                }
                catch (ExceptionEx e)
                {
                    Output.OutputLog(String.Format("SendARPServer.Run() - ExceptionEx: {0} - {1}", e.GetWhere(), e.GetMessage()));
                }
                catch (Exception e)
                {
                    Output.OutputLog(String.Format("SendARPServer.Run() - Unexpected Exception: {0}", e.ToString()));
                }
            }
            _shutdownEvent.Reset(); // 这几个语句是必须的，因为使用的是同一个ManualEvent事件对象来实现线程的相继启动、终止和继续
            Output.OutputLog(String.Format("SendARPServer.Run() - WaitTimeout - end!"));
        }

        /// <summary>
        /// Alternates targets on each call. Starting with _isLoop true, the first call targets
        /// _drIp, the next targets _destIp, and so on. A _drIp of 0 skips that turn but still flips
        /// the flag.
        /// </summary>
        private bool SendARPPacket()
        {
            bool isStop = false;
            Int64 st_mac = 0;
            // Six bytes, the length of a MAC address, for the result buffer.
            Int32 len = 6;
            if (_isLoop)
            {
                if(_drIp != 0)
                {
                    SendARP(_drIp, 0, ref st_mac, ref len);
                }
            }
            else
            {
                SendARP(_destIp, 0, ref st_mac, ref len);
            }
            _isLoop = !_isLoop;
            return isStop;
        }
    }
}
