/*
 * Shows the logged-on user their appointment window, the next user's booking and an optional
 * balance, and runs a background wait loop beside it. RequestAppointmentInfo asks the server
 * through a ClientController and stores the reply in two shared structs. If the request fails, it
 * fills those structs with neutral values. It then calls ShowMessage, which picks one of three
 * texts from the stored result and passes it to the IMessageOut. Run waits on a shutdown event and
 * an update event with a half-minute timeout. Stop and Update only set those events.
 */
using System;
using System.Threading;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class AutoLogoffServer : MyThread
    {
        private ClientConfig __config;
        private TimeBaseLine __timeBaseLine;
        private UsingInfo __usingInfo;
        private Guid __operationId;

        private IRemoteControlComputer __remoteControl;
        private IMessageOut __messageOut;

        /// <summary>
        /// Manual-reset events stay signaled until Reset is called; shutdown is index 0 and update
        /// is index 1 in Run's wait array.
        /// </summary>
        private ManualResetEvent __shutdownEvent;
        private ManualResetEvent __updateEvent;
        /// <summary>
        /// Wait timeout for each pass of Run: 30 * 1000 = 30000 ms.
        /// </summary>
        private int __milliseconds;

        /// <summary>
        /// Written by reference in RequestAppointmentInfo, from the server reply or the fallback
        /// values, and read only by ShowMessage.
        /// </summary>
        private DataStruct.SoftAC.APPOINTMENTINFO __appointmentInfo;
        private DataStruct.SoftAC.BALANCEMSG __balanceMsg;

        public AutoLogoffServer(
            ClientConfig config, TimeBaseLine timebaseline, UsingInfo usingInfo, Guid operationId,
            IRemoteControlComputer remoteControl, IMessageOut messageOut )
        {
            __config = config;
            __timeBaseLine = timebaseline;
            __usingInfo = usingInfo;
            __operationId = operationId;

            __remoteControl = remoteControl;
            __messageOut = messageOut;

            __milliseconds = 30 * 1000; // 半分钟
            __shutdownEvent = new ManualResetEvent(false);
            __updateEvent = new ManualResetEvent(false);
        }

        public void Update()
        {
            __updateEvent.Set();
        }

        public void Stop()
        {
            __shutdownEvent.Set();
        }

        public void RequestAppointmentInfo()
        {
            // With no DHCP code configured, SetKey receives a null key with length 0.
            byte[] key = null;
            int keyLen = 0;

            if ( __config.DHCPCodeArray != null )
            {
                keyLen = __config.DHCPCodeArrayLength;
                key = new byte[keyLen];
                // Only the first DHCPCodeArrayLength bytes are copied, and the copy is made on
                // every request, so each call uses the config's current key.
                Array.Copy( __config.DHCPCodeArray, key, keyLen );
            }

            ClientController controller = new ClientController(
                SocketAddr.ToString( __config.ServerIP ),
                __config.ServerPort,
                __config.WaitAnswerTimeout );
            controller.SetKey( key, keyLen );

            if ( ! controller.RequestAppointmentInfo( __operationId, ref __appointmentInfo, ref __balanceMsg ) )
            {
                // On failure, both structs are overwritten so ShowMessage takes its last branch:
                // result 0 and a balance that is not shown.
                SystemTime systemTime = new SystemTime();
                __timeBaseLine.GetCurrentServerTime( ref systemTime );

                // All four times get the same current server time, so no stale appointment times
                // remain.
                __appointmentInfo.curBeginTime.Init( systemTime.GetAsSystemTime() );
                __appointmentInfo.curEndTime.Init(   systemTime.GetAsSystemTime() );
                __appointmentInfo.nextBeginTime.Init(systemTime.GetAsSystemTime() );
                __appointmentInfo.nextEndTime.Init(  systemTime.GetAsSystemTime() );
                __appointmentInfo.nextUserName = "";
                __appointmentInfo.result = 0;

                __balanceMsg.showBalance = 0;
                __balanceMsg.balance = "";
            }

            // The message is shown whether or not the request succeeded.
            ShowMessage();
        }

        protected override void Run()
        {
            Output.OutputLog( "AutoLogoffServer.Run() - Start..." );

            // Clears signals left from an earlier run; a Stop or Update set before this point is
            // discarded.
            __shutdownEvent.Reset();
            __updateEvent.Reset();

            WaitHandle[] waitHandles = new WaitHandle[] {
                __shutdownEvent, __updateEvent };

            while ( true )
            {
                try
                {
                    // WaitAny returns the lowest signaled index, so a pending shutdown wins over
                    // an update; after 30000 ms it returns WaitTimeout.
                    int waitResult = WaitHandle.WaitAny( waitHandles, __milliseconds );
                    if ( waitResult == 0 ) // shutdown
                    {
                        break;
                    }
                    else if ( waitResult == 1 || waitResult == WaitHandle.WaitTimeout )
                    {
                        // The update event is manual-reset, so without this the next WaitAny would
                        // return 1 at once and the loop would spin. An update and a timeout both
                        // end here.
                        __updateEvent.Reset();
                    }
                    else
                    {
                        // Any other index is treated as an unknown signal; the catch below logs it
                        // and the loop continues.
                        throw new ExceptionEx( "WaitHandle.WaitAny", "未知信号量" );
                    }
                }
                catch ( ExceptionEx ex )
                {
                    // Errors are only logged, so Run ends only through the shutdown event.
                    Output.OutputLog( string.Format(
                        "AutoLogoffServer.Run() - ExceptionEx: {0} - {1}", ex.GetWhere(), ex.GetMessage() ) );
                }
                catch ( Exception ex )
                {
                    Output.OutputLog( string.Format(
                        "AutoLogoffServer.Run() - Unexpected Exception: {0}", ex.Message ) );
                }
            }

            Output.OutputLog( string.Format( "AutoLogoffServer.Run() - end!" ) );
        }

        private void ShowMessage()
        {
            SystemTime curBeginTime = new SystemTime( __appointmentInfo.curBeginTime );
            SystemTime curEndTime = new SystemTime( __appointmentInfo.curEndTime );
            SystemTime nextBeginTime = new SystemTime( __appointmentInfo.nextBeginTime );
            SystemTime nextEndTime = new SystemTime( __appointmentInfo.nextEndTime );

            string nextUserName = __appointmentInfo.nextUserName;

            string balance = "";
            // Balance text is used only when showBalance is 1; otherwise an empty string goes into
            // the message tail.
            if ( __balanceMsg.showBalance == 1 )
                balance = __balanceMsg.balance;

            // Result 1 shows the user's own window, says the instrument has no next appointment,
            // then adds the balance. Trim('\0') strips NUL padding from the converted text.
            if ( __appointmentInfo.result == 1 ) // 请求结果 - 无下一个预约用户
            {
                string message = string.Format(
                    "您的预约时间：\r\n{0} - \r\n{1}\r\n\r\n当前仪器没有下一个预约用户\r\n\r\n{2}",
                        curBeginTime.ToString(),
                        curEndTime.ToString(),
                        StringOperation.ToUnicodeString( balance ).Trim( '\0' ) );

                __messageOut.MessageOut( message );
            }
            else if ( __appointmentInfo.result == 2 ) // 请求结果 - 成功
            {
                string message = string.Format(
                    "您的预约时间：\r\n{0} - \r\n{1}\r\n\r\n下一个预约用户\r\n({2})\r\n的预约时间：\r\n{3} - \r\n{4}\r\n\r\n{5}",
                        curBeginTime.ToString(),
                        curEndTime.ToString(),
                        StringOperation.ToUnicodeString( nextUserName ).Trim( '\0' ),
                        nextBeginTime.ToString(),
                        nextEndTime.ToString(),
                        StringOperation.ToUnicodeString( balance ).Trim( '\0' ) );

                __messageOut.MessageOut( message );
            }
            else
            {
                // Every other result, including the fallback 0, shows only a notice that the
                // computer was started with an authorization or privilege card, plus the balance.
                string message = string.Format(
                    "授权或特权卡开机\r\n\r\n{0}",
                    StringOperation.ToUnicodeString( balance ).Trim( '\0' ) );

                __messageOut.MessageOut( message );
            }
        }
    }
}
