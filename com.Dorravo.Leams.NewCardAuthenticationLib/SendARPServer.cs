/*
 * Runs a worker loop that issues Windows ARP requests through the IP Helper SendARP call. The
 * constructor turns two dotted IPv4 strings into inet_addr integers and sets a one-minute wait.
 * Run, the MyThread override, blocks on a shutdown event and an update event. Each timeout or
 * Update wakes it to send one request, alternating between the second and the first address, and
 * Stop ends the loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class SendARPServer : MyThread
    {
        private System.Threading.ManualResetEvent __shutdownEvent = null;
        private System.Threading.ManualResetEvent __updateEvent = null;
        private int __milliseconds = 0;
        /// <summary>
        /// Results of inet_addr: the IPv4 address in network byte order packed into an int, the
        /// form SendARP takes.
        /// </summary>
        private int __destIp = 0;
        private int __drIp = 0;
        /// <summary>
        /// True means the next send goes to __drIp and false means __destIp; it starts true, so the
        /// first wake-up targets the second constructor argument.
        /// </summary>
        private bool __isLoop = false;

        //仅限于Microsoft Windows 2000以后操作系统
        [DllImport("Iphlpapi.dll", EntryPoint = "SendARP")]
        extern static Int32 SendARP(Int32 dest, Int32 host, ref Int64 mac, ref Int32 length);
        [System.Runtime.InteropServices.DllImport("Ws2_32.dll", EntryPoint = "inet_addr")]
        static extern int inet_addr(string ip);

        /// <summary>
        /// constructor
        /// </summary>
        public SendARPServer(string destIp, string drIp)
        {
            __destIp = inet_addr(destIp);
            __drIp = inet_addr(drIp);
            // Wait timeout for WaitAny; each time it elapses with no signal, a send still happens.
            __milliseconds = 60000; //1min
            __isLoop = true;

            __shutdownEvent = new System.Threading.ManualResetEvent(false);   //触发关闭
            __updateEvent = new System.Threading.ManualResetEvent(false);     //触发访问
        }

        public void Update()
        {
            // The event is manual-reset, so several Update calls made before Run clears it
            // collapse into one send.
            __updateEvent.Set();
        }

        public void Stop()
        {
            __shutdownEvent.Set();
        }

        protected override void Run()
        {
            Output.OutputLog(string.Format("SendARPServer.Run() - Start..."));

            // Clearing both events here discards any Stop or Update signalled before Run started.
            __shutdownEvent.Reset();
            __updateEvent.Reset();
            // Index order must match the switch; WaitAny returns the lowest signalled index, so
            // shutdown wins when both are set.
            System.Threading.WaitHandle[] handles = new System.Threading.WaitHandle[] { __shutdownEvent, __updateEvent };
            bool isExit = false;
            while (!isExit)
            {
                try
                {
                    int n = System.Threading.WaitHandle.WaitAny(handles, __milliseconds);
                    switch (n)
                    {
                        case 0: //__shutdownEvent
                            {
                                isExit = true;
                                break;
                            }
                        case 1: //__updateEvent
                        case System.Threading.WaitHandle.WaitTimeout:
                            {
                                // Reset before sending so the event does not fire again at once;
                                // an Update arriving after this point triggers another send.
                                __updateEvent.Reset();
                                // SendARPPacket returns false on every path, so only the shutdown
                                // case ends the loop.
                                if (SendARPPacket())
                                    isExit = true;
                                break;
                            }
                        default:
                            {
                                throw new ExceptionEx("WaitHandle.WaitAny", "未知信号量");
                            }
                    }
                }
                catch (ExceptionEx ex)
                {
                    Output.OutputLog(string.Format("SendARPServer.Run() - ExceptionEx: {0} - {1}", ex.GetWhere(), ex.GetMessage()));
                }
                catch (System.Exception ex)
                {
                    Output.OutputLog(string.Format("SendARPServer.Run() - Unexpected Exception: {0}", ex.Message));
                }
            }

            Output.OutputLog(string.Format("SendARPServer.Run() - WaitTimeout - end!"));
        }

        private bool SendARPPacket()
        {
            bool isStop = false;
            Int64 macAddr = 0;
            Int32 len = 6;
            int nRet;

            //交替发送__destIp, __drIp
            if (__isLoop)
            {
                // A zero __drIp skips this turn's send, but the flag still flips below, so
                // requests then go out only on every other wake-up.
                if (__drIp != 0)
                    nRet = SendARP(__drIp, 0, ref macAddr, ref len);
            }
            else
            {
                nRet = SendARP(__destIp, 0, ref macAddr, ref len);
            }
            __isLoop = !__isLoop;

            return isStop;
        }
    }
}
