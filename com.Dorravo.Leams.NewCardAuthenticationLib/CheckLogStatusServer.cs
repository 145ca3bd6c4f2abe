/*
 * Periodically reports the computer's log status to the server on a background thread. The
 * constructor fixes the send interval from SendLogStatusSecond and copies the encryption key once.
 * On each timeout or Update call, Run builds a fresh ClientController with that key and sends the
 * status read from the IRemoteControlComputer. Stop ends the loop.
 */
using System;
using System.Threading;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class CheckLogStatusServer : MyThread
    {
        private ManualResetEvent __shutdownEvent;
        private ManualResetEvent __updateEvent;
        private int __milliseconds;

        private byte[] __key;
        private int __keyLen;

        private ClientConfig __config;
        private IRemoteControlComputer __remoteControl;

        public CheckLogStatusServer(ClientConfig config, IRemoteControlComputer remoteControl)
        {
            __config = config;
            __remoteControl = remoteControl;

            // Seconds to milliseconds; for example, 60 becomes 60000. A value of 0 makes WaitAny
            // return at once, so sends repeat without pause.
            __milliseconds = __config.SendLogStatusSecond * 1000;

            //初始化加密
            __key = null;
            __keyLen = 0;
            if ( __config.DHCPCodeArray != null )
            {
                __keyLen = __config.DHCPCodeArrayLength;
                __key = new byte[__keyLen];
                // The key is copied once here, so later changes to the config's DHCP code do not
                // reach this instance.
                Array.Copy( __config.DHCPCodeArray, __key, __keyLen );
            }

            __shutdownEvent = new ManualResetEvent( false );
            __updateEvent = new ManualResetEvent( false );
        }

        public void Update()
        {
            __updateEvent.Set();
        }

        public void Stop()
        {
            __shutdownEvent.Set();
        }

        protected override void Run()
        {
            Output.OutputLog( "CheckLogStatusServer.Run() - Start..." );

            // Clears signals left from an earlier run; a Stop or Update set before Run starts is
            // discarded.
            __shutdownEvent.Reset();
            __updateEvent.Reset();

            WaitHandle[] waitHandles = new WaitHandle[] { 
                __shutdownEvent, __updateEvent };

            while ( true )
            {
                try
                {
                    // WaitAny returns the lowest signaled index, so shutdown takes priority over a
                    // pending update.
                    int waitResult = WaitHandle.WaitAny( waitHandles, __milliseconds );
                    if ( waitResult == 0 ) // shutdown
                    {
                        break;
                    }
                    else if ( waitResult == 1 || waitResult == WaitHandle.WaitTimeout )
                    {
                        // Reset happens before the send, so an Update arriving during the send
                        // triggers one more send.
                        __updateEvent.Reset();
                        // A failing send throws to the catch clauses below and is logged; the next
                        // attempt waits for the next timeout or Update.
                        GetLogStatus();
                    }
                    else
                    {
                        throw new ExceptionEx( "WaitHandle.WaitAny", "未知信号量" );
                    }
                }
                catch ( ExceptionEx ex )
                {
                    Output.OutputLog( string.Format(
                        "CheckLogStatusServer.Run() - ExceptionEx: {0} - {1}", ex.GetWhere(), ex.GetMessage() ) );
                }
                catch ( Exception ex )
                {
                    Output.OutputLog( string.Format(
                        "CheckLogStatusServer.Run() - Unexpected Exception: {0}", ex.Message ) );
                }
            }

            Output.OutputLog( string.Format( "CheckLogStatusServer.Run() - end!" ) );
        }

        private bool GetLogStatus()
        {
            ClientController controller = new ClientController(
                SocketAddr.ToString( __config.ServerIP ),
                __config.ServerPort,
                __config.WaitAnswerTimeout );
            controller.SetKey( __key, __keyLen );

            // The status is read at send time, not cached.
            controller.SendLogStatus( __remoteControl.GetLogStatus() );

            return true;
        }
    }
}
