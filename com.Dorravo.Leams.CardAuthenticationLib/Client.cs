/*
 * Runs the card-authentication client: three classes share a ClientConfig, a TimeBaseLine for the
 * current server time, and an IRemoteControlComputer for logging the user off and reading logon
 * status. AutoLogoffServer loads the current appointment once through RequestAppointmentInfo and
 * shows it. A worker thread then checks on each wake whether the appointment or the allowed use
 * time has run out, warns once, and logs the user off. CheckLogStatusServer is a second worker
 * that sends the machine's logon status to the server at a set interval. Client wraps each server
 * request in a fresh ClientController and hands logon and logoff records to a local ClientCache
 * when the server does not confirm them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// Worker thread that watches the current session. Call RequestAppointmentInfo first, so that
    /// __appointmentInfo and __balanceMsg hold data or the fallback values, and then start the
    /// thread. Update wakes the loop for an immediate check, and Stop ends it.
    /// </summary>
    public class AutoLogoffServer : MyThread
    {
        private ClientConfig __config;
        private TimeBaseLine __timeBaseLine;
        /// <summary>
        /// Gives the elapsed use time. Only the use-time branch of CheckAutoLogoff reads it, when
        /// ForceLogoffMinute is not zero.
        /// </summary>
        private UsingInfo __usingInfo;

        //for GetAppointmentInfo
        private Guid __operationId;
        /// <summary>
        /// Used to force the logoff once the appointment end or the use-time limit is reached and
        /// IsForceLogoff is set.
        /// </summary>
        private IRemoteControlComputer __remoteControl;
        /// <summary>
        /// Receives every text this class shows: the appointment summary, the warnings and the
        /// arrival notices.
        /// </summary>
        private IMessageOut __messageOut;

        /// <summary>
        /// Keyed first by LanguageType and then by string id. InitLanguage fills only en_US and
        /// zh_CN.
        /// </summary>
        private Dictionary<LanguageType, Dictionary<string, string>> __languageDictionary;

        /// <summary>
        /// shutdown
        /// </summary>
        private ManualResetEvent __shutdownEvent;

        /// <summary>
        /// update
        /// </summary>
        private ManualResetEvent __updateEvent;

        /// <summary>
        /// The wait timeout for the Run loop. Without an Update, CheckAutoLogoff runs every 30000
        /// ms (30 s).
        /// </summary>
        private int __milliseconds;

        //本次使用已提示过剩余时间
        private bool __isAlarmed;

        //for autologoff and provide user appointmentinfo
        private APPOINTMENTINFO __appointmentInfo;
        /// <summary>
        /// When showBalance is 1, ShowMessage appends the balance text to the summary. Any other
        /// value leaves the balance empty.
        /// </summary>
        private BALANCEMSG __balanceMsg;

        /// <summary>
        /// Stores the collaborators, sets the 30 s poll interval, builds the string tables, and
        /// creates both events unsignaled, so Run waits until a signal or a timeout.
        /// </summary>
        public AutoLogoffServer(ClientConfig config,
            TimeBaseLine timebaseline, 
            UsingInfo usingInfo,
            Guid operationId, 
            IRemoteControlComputer remoteControl, 
            IMessageOut messageOut)
        {
            this.__config = config;
            this.__timeBaseLine = timebaseline;
            this.__usingInfo = usingInfo;

            __operationId = operationId;
            __remoteControl = remoteControl;
            __messageOut = messageOut;

            this.__milliseconds = 30000;

            this.InitLanguage();

            this.__shutdownEvent = new ManualResetEvent(false);
            this.__updateEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Wakes Run at once for an extra CheckAutoLogoff, without waiting for the 30 s timeout.
        /// </summary>
        public void Update()
        {
            __updateEvent.Set();
        }

        /// <summary>
        /// Makes Run leave its loop on the next wait. Run checks the shutdown event before the
        /// update event.
        /// </summary>
        public void Stop()
        {
            __shutdownEvent.Set();
        }

        /// <summary>
        /// Looks up the configured language first and then the key. An unknown LanguageType or a
        /// missing key throws KeyNotFoundException, so every key used here must exist in both
        /// tables.
        /// </summary>
        private String GetString(String key)
        {
            return __languageDictionary[__config.LanguageType][key];
        }

        /// <summary>
        /// Both tables need the same keys and the same placeholder order, because ShowMessage and
        /// CheckAutoLogoff pass the same format arguments whatever the language.
        /// </summary>
        private void InitLanguage()
        {
            __languageDictionary = new Dictionary<LanguageType, Dictionary<String, String>>();
            //en_US
            Dictionary<String, String> tmp = new Dictionary<string, string>();
            // {0} and {1} are the current begin and end times, and {2} is the balance text. The
            // key is used when result is 1 and AuthType is 0.
            tmp.Add("IDS_No_Next_User", "Your appointment:\r\n{0} - \r\n{1}\r\n\r\nInstrument is not under an appointment\r\n\r\n{2}");
            tmp.Add("IDS_No_Next_User_Auth", "Your authorization:\r\n{0} - \r\n{1}\r\n\r\nInstrument is not under an appointment\r\n\r\n{2}");
            // Six arguments are used when result is 2: current begin and end, the next user's
            // name, the next begin and end, then the balance.
            tmp.Add("IDS_Has_Next_User", "Your appointment:\r\n{0} - \r\n{1}\r\n\r\nAppointment of the next user\r\n({2})\r\n{3} - \r\n{4}\r\n\r\n{5}");
            tmp.Add("IDS_Has_Next_User_Auth", "Your authorization:\r\n{0} - \r\n{1}\r\n\r\nAppointment of the next user\r\n({2})\r\n{3} - \r\n{4}\r\n\r\n{5}");
            // Fallback text for any result other than 1 or 2. Its only argument is the balance.
            tmp.Add("IDS_Privilege_User", "Authorized user or privileged user\r\n\r\n{0}");
            tmp.Add("IDS_Unknown_signal", "Unknown signal");
            tmp.Add("IDS_Appointment_Arrived", "\r\nYour Appointment time has arrived");
            tmp.Add("IDS_Auth_Arrived", "\r\nYour Authorization time has arrived");
            // {0} receives ForceLogoff's sibling AlarmMinute, so a value of 5 shows "5 minutes".
            tmp.Add("IDS_Appointment_Alert", "\r\nThe remaining appointment time is {0} minutes\r\n\r\nplease hurry up!!");
            tmp.Add("IDS_Auth_Alert", "\r\nThe remaining authorization time is {0} minutes\r\n\r\nplease hurry up!!");
            tmp.Add("IDS_UseTime_Arrived", "\r\nYour use time has reached!");
            tmp.Add("IDS_UseTime_Alert", "\r\nThe remaining use time is {0} minutes\r\n\r\nplease hurry up!!");
            __languageDictionary.Add(LanguageType.en_US, tmp);
            //zh_CN
            tmp = new Dictionary<string, string>();
            tmp.Add("IDS_No_Next_User", "您的预约时间：\r\n{0} - \r\n{1}\r\n\r\n当前仪器没有下一个预约用户\r\n\r\n{2}");
            tmp.Add("IDS_No_Next_User_Auth", "您的授权时间：\r\n{0} - \r\n{1}\r\n\r\n当前仪器没有下一个预约用户\r\n\r\n{2}");
            tmp.Add("IDS_Has_Next_User", "您的预约时间：\r\n{0} - \r\n{1}\r\n\r\n下一个预约用户\r\n({2})\r\n的预约时间：\r\n{3} - \r\n{4}\r\n\r\n{5}");
            tmp.Add("IDS_Has_Next_User_Auth", "您的授权时间：\r\n{0} - \r\n{1}\r\n\r\n下一个预约用户\r\n({2})\r\n的预约时间：\r\n{3} - \r\n{4}\r\n\r\n{5}");
            tmp.Add("IDS_Privilege_User", "授权或特权卡开机\r\n\r\n{0}");
            tmp.Add("IDS_Unknown_signal", "未知信号量");
            tmp.Add("IDS_Appointment_Arrived", "\r\n您的预约时间已到！");
            tmp.Add("IDS_Auth_Arrived", "\r\n您的授权时间已到！");
            tmp.Add("IDS_Appointment_Alert", "\r\n距离您的预约结束时间还有{0}分钟\r\n\r\n请抓紧时间！！");
            tmp.Add("IDS_Auth_Alert", "\r\n距离您的授权结束时间还有{0}分钟\r\n\r\n请抓紧时间！！");
            tmp.Add("IDS_UseTime_Arrived", "\r\n您的使用时间已到！");
            tmp.Add("IDS_UseTime_Alert", "\r\n距离您的使用时间还有{0}分钟\r\n\r\n请抓紧时间！！");
            __languageDictionary.Add(LanguageType.zh_CN, tmp);
        }

        /// <summary>
        /// Asks the server for the appointment tied to __operationId, stores the result in the
        /// shared fields that CheckAutoLogoff reads, resets the warning flag and shows the summary.
        /// Call it before the thread starts, and again to load new data.
        /// </summary>
        public void RequestAppointmentInfo()
        {
            int keyLen;
            byte[] key;

            // Copies the key so the controller does not share the config's array.
            // DHCPCodeArrayLength must not exceed the array's length, or Array.Copy throws.
            if (__config.DHCPCodeArray != null)
            {
                keyLen = __config.DHCPCodeArrayLength;

                key = new byte[keyLen];
                Array.Copy(__config.DHCPCodeArray, key, keyLen);
            }
            else
            {
                keyLen = 0;
                key = null;
            }

            // A new controller is built on every call from the config's local address, server
            // address, port and reply timeout.
            ClientController clientController = new ClientController(
                SocketAddr.ToString(__config.IP), 
                SocketAddr.ToString(__config.ServerIP),
                __config.ServerPort,
                __config.WaitAnswerTimeout);
            clientController.SetKey(key, keyLen);

            //获取预约信息
            if (!clientController.RequestAppointmentInfo(
                __operationId,
                ref __appointmentInfo,
                ref __balanceMsg))
            {
                //走到这里可能是服务端没有开启
                //在超时的情况下，认为当前时间是预约时间
                //而且没有下一个预约用户，显示全是当前时间

                //开始时间同样设置为当前时间
                SystemTime systemTime = new SystemTime();
                // When the request fails, all four times become the current server time, result
                // becomes 0 and the balance is cleared. Traced through the rest of the class:
                // CheckAutoLogoff then skips the appointment branch because result is neither 1
                // nor 2, and ShowMessage shows the privileged-user text with an empty balance.
                __timeBaseLine.GetCurrentServerTime(ref systemTime);
                __appointmentInfo.curBeginTime.Init(systemTime.GetAsSystemTime());
                __appointmentInfo.curEndTime.Init(systemTime.GetAsSystemTime());
                __appointmentInfo.nextBeginTime.Init(systemTime.GetAsSystemTime());
                __appointmentInfo.nextEndTime.Init(systemTime.GetAsSystemTime());

                __appointmentInfo.nextUserName = "";
                __appointmentInfo.result = 0;

                __balanceMsg.showBalance = 0;
                __balanceMsg.balance = "";
            }
            // Rearms the one-time warning for the newly loaded appointment.
            __isAlarmed = false;

            // The appointment details are shown once here. Run later shows only warnings and
            // arrival notices.
            ShowMessage();
        }


        /// <summary>
        /// Waits for a shutdown, an update or a timeout. An update and a timeout both run
        /// CheckAutoLogoff. The loop ends on shutdown or once CheckAutoLogoff reports a forced
        /// logoff. Errors are logged and the loop goes on.
        /// </summary>
        protected override void Run()
        {
            Output.OutputLog(String.Format("AutoLogoffServer.Run() - Start..."));

            // Clears any Update made before the thread started, so it does not cause an immediate
            // extra check.
            this.__updateEvent.Reset();

            // The order matters. WaitAny returns the lowest index among signaled handles, so a
            // pending shutdown wins over a pending update.
            WaitHandle[] waitHandles = new WaitHandle[] { this.__shutdownEvent, this.__updateEvent };

            while (true)
            {
                try
                {
                    // Returns 0 or 1 for the signaled handle, or WaitHandle.WaitTimeout once
                    // __milliseconds pass with no signal.
                    int nCause = WaitHandle.WaitAny(waitHandles, this.__milliseconds);

                    bool isShutdown = false;

                    if (nCause == 0)
                    {
                        //shutdown
                        break;
                    }
                    else if (nCause == 1)
                    {
                        // The update event is manual-reset, so it must be cleared here. If it were
                        // not, every later WaitAny would return 1 at once and the loop would spin.
                        this.__updateEvent.Reset();

                        //提示信息
                        //检查自动关机
                        isShutdown = CheckAutoLogoff();

                        // After a forced logoff the thread ends, so no further checks or messages
                        // follow.
                        if (isShutdown == true)
                        {
                            break;
                        }
                    }
                    else if(nCause == WaitHandle.WaitTimeout)
                    {
                        //检查自动关机
                        isShutdown = CheckAutoLogoff();

                        if (isShutdown == true)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Reached only if WaitAny returns an index outside the two handles. The
                        // exception is caught below and logged.
                        throw new ExceptionEx("WaitHandle.WaitAny", GetString("IDS_Unknown_signal"));
                    }
                }
                catch (ExceptionEx e)
                {
                    // Both catch blocks log the error and stay in the loop, so a failing check
                    // does not stop the watcher.
                    Output.OutputLog(String.Format("AutoLogoffServer.Run() - ExceptionEx: {0} - {1}", e.GetWhere(), e.GetMessage()));
                }
                catch (Exception e1)
                {
                    Output.OutputLog(String.Format("AutoLogoffServer.Run() - Unexpected Exception: {0}", e1.ToString()));
                }
            }
            // Leaves the shutdown event unsignaled, so a later Run would not exit on its first
            // wait.
            this.__shutdownEvent.Reset();

            Output.OutputLog(String.Format("AutoLogoffServer.Run() - end!", 0));
        }

        /// <summary>
        /// Returns true only when it has called RemoteLogoff. If ForceLogoffMinute is 0, the
        /// appointment end time decides the logoff and only result 1 or 2 is acted on. Otherwise
        /// the elapsed use time is compared with ForceLogoffMinute minutes.
        /// </summary>
        private bool CheckAutoLogoff()
        {
            bool isShutdown = false;            
            // A value of 0 selects appointment mode. Any other value is the use-time limit in
            // minutes.
            if (__config.ForceLogoffMinute == 0)
            {
                //使用预约时间
                // 0代表用户没有预约时间，不存在有预约时间的用户刷卡开机
                if (__appointmentInfo.result == 1 ||
                    __appointmentInfo.result == 2)
                {
                    //用户预约时间到自动关机
                    SystemTime systemTime = new SystemTime();
                    __timeBaseLine.GetCurrentServerTime(ref systemTime);
                    // The end time comes from the data loaded by RequestAppointmentInfo. The
                    // current time comes from the server time baseline, not from the local clock.
                    SystemTime endTime = new SystemTime(__appointmentInfo.curEndTime);

                    // Once now is at or past the end, the arrival notice is sent on every check.
                    // Only with IsForceLogoff set does the code log off and end the thread.
                    if (systemTime.CompareTo(endTime) >= 0)
                    {
                        // AuthType 0 selects the appointment text. Any other value selects the
                        // authorization text.
                        string key = (__appointmentInfo.AuthType == 0) ? "IDS_Appointment_Arrived" : "IDS_Auth_Arrived";
                        String message = GetString(key);
                        __messageOut.MessageOut(message);

                        if (__config.IsForceLogoff)
                        {
                            __remoteControl.RemoteLogoff();
                            isShutdown = true;
                        }
                    }
                    else
                    {
                        UInt32 day = 0;
                        UInt32 hour = 0;
                        UInt32 min = 0;
                        UInt32 sec = 0;

                        //单位为天，小时，分钟，秒
                        endTime.GetSpanTime(systemTime, ref day, ref hour, ref min, ref sec);

                        // Seconds are dropped and days and hours are folded into minutes. For
                        // example, 0 d 1 h 5 min 40 s gives 65. The warning fires only when this
                        // equals AlarmMinute exactly, and only once until the next
                        // RequestAppointmentInfo.
                        if ((Int32)(day * 1440 + hour * 60 + min) == __config.AlarmMinute && !__isAlarmed)
                        {
                            // Setting the flag before the message keeps later checks within the
                            // same minute from repeating the warning.
                            __isAlarmed = true;
                            string key = (__appointmentInfo.AuthType == 0) ? "IDS_Appointment_Alert" : "IDS_Auth_Alert";
                            String message = String.Format(GetString(key),
                                __config.AlarmMinute);
                            __messageOut.MessageOut(message);
                        }
                    }
                }
            }
            else
            {
                //使用使用时间
                UInt32 day = 0;
                UInt32 hour = 0;
                UInt32 min = 0;
                UInt32 sec = 0;

                //计算用户已经使用的时间
                __usingInfo.GetUsingTime(ref day, ref hour, ref min, ref sec);

                // Whole minutes used, with seconds dropped. For example, 1 d 0 h 3 min gives 1443.
                Int32 minutes = (Int32)(day * 1440 + hour * 60 + min);

                // The limit is checked before the warning, so when the limit is reached only the
                // arrival notice is shown. It repeats on each check unless the forced logoff ends
                // the thread.
                if (minutes >= __config.ForceLogoffMinute)
                {
                    //关机的时候提示一次
                    String message = GetString("IDS_UseTime_Arrived");
                    __messageOut.MessageOut(message);

                    // Without IsForceLogoff the user is only told, and the thread keeps running.
                    if (__config.IsForceLogoff)
                    {
                        __remoteControl.RemoteLogoff();
                        isShutdown = true;
                    }
                }
                else if (__config.ForceLogoffMinute >= __config.AlarmMinute &&
                    minutes == __config.ForceLogoffMinute - __config.AlarmMinute && !__isAlarmed)
                {
                    // The warning fires at exactly ForceLogoffMinute − AlarmMinute used minutes.
                    // For example, a limit of 60 and an alarm of 10 warn at minute 50. The guard
                    // above keeps the target from going negative when AlarmMinute is larger.
                    __isAlarmed = true;
                    String message = String.Format(GetString("IDS_UseTime_Alert"),
                        __config.AlarmMinute);
                    __messageOut.MessageOut(message);
                }
            }

            return isShutdown;
        }

        /// <summary>
        /// show appointmentInfo
        /// </summary>
        private void ShowMessage()
        {
            //将字符串转换成合适的时间格式，以便显示和计算
            SystemTime curBeginTime = new SystemTime(__appointmentInfo.curBeginTime);
            // Each field is wrapped in SystemTime so that its ToString can be used in the
            // formatted text.
            SystemTime curEndTime = new SystemTime(__appointmentInfo.curEndTime);
            SystemTime nextBeginTime = new SystemTime(__appointmentInfo.nextBeginTime);
            SystemTime nextEndTime = new SystemTime(__appointmentInfo.nextEndTime);

            String strNextUser = __appointmentInfo.nextUserName;

            String strBalance = "";
            String message = string.Empty;

            // Any showBalance value other than 1 leaves the balance placeholder as an empty
            // string.
            if (__balanceMsg.showBalance == 1)
            {
                strBalance = __balanceMsg.balance;
            }

            // The result value picks the template: 1 means no next user, 2 means a next user
            // exists, and anything else, including the fallback 0, gets the privileged-user text.
            if (__appointmentInfo.result == 1)
            {
                string key = (__appointmentInfo.AuthType == 0) ? "IDS_No_Next_User" : "IDS_No_Next_User_Auth";
                message = String.Format(GetString(key),
                    curBeginTime.ToString(),
                    curEndTime.ToString(),
                    StringOperation.ToUnicodeString(strBalance).Trim('\0'));
            }
            else if (__appointmentInfo.result == 2)
            {
                // The name and balance pass through StringOperation.ToUnicodeString. Trim('\0')
                // then removes NUL padding from both ends before formatting.
                string key = (__appointmentInfo.AuthType == 0) ? "IDS_Has_Next_User" : "IDS_Has_Next_User_Auth";
                message = String.Format(GetString(key),
                    curBeginTime.ToString(),
                    curEndTime.ToString(),
                    StringOperation.ToUnicodeString(strNextUser).Trim('\0'),
                    nextBeginTime.ToString(),
                    nextEndTime.ToString(),
                    StringOperation.ToUnicodeString(strBalance).Trim('\0'));
            }
            else
            {
                //show balance	
                message = String.Format(GetString("IDS_Privilege_User"),
                    StringOperation.ToUnicodeString(strBalance).Trim('\0'));
            }

            // One message carries the whole summary for the chosen case.
            __messageOut.MessageOut(message);            
        }
    }


    /// <summary>  
    /// 监控客户端是否已经登录
    /// </summary>
    public class CheckLogStatusServer : MyThread
    {
        /// <summary>
        /// shutdown
        /// </summary>
        private ManualResetEvent __shutdownEvent;

        /// <summary>
        /// update
        /// </summary>
        private ManualResetEvent __updateEvent;

        /// <summary>
        /// The wait timeout, taken from SendLogStatusSecond. For example, 60 seconds gives 60000 ms
        /// between sends when no Update arrives.
        /// </summary>
        private int __milliseconds;

        /// <summary>
        /// A private copy of the config key, made once at construction and reused for every
        /// controller this thread builds.
        /// </summary>
        private byte[] __key;
        private int __keyLen;

        private ClientConfig __config;

        private IRemoteControlComputer __remoteControl;

        /// <summary>
        /// Copies the key and sets the interval once. Config changes made after construction do not
        /// reach this thread.
        /// </summary>
        public CheckLogStatusServer(ClientConfig config, IRemoteControlComputer remoteControl)
        {
            this.__config = config;
            this.__remoteControl = remoteControl;

            this.__milliseconds = __config.SendLogStatusSecond * 1000;
            this.__key = null;
            this.__keyLen = 0;

            // DHCPCodeArrayLength must not exceed the array's length, or Array.Copy throws. A null
            // array leaves the key null with length 0.
            if (__config.DHCPCodeArray != null)
            {
                __keyLen = __config.DHCPCodeArrayLength;

                __key = new byte[__keyLen];
                Array.Copy(__config.DHCPCodeArray, __key, __keyLen);
            }

            this.__shutdownEvent = new ManualResetEvent(false);
            this.__updateEvent = new ManualResetEvent(false);
        }

        public void Update()
        {
            __updateEvent.Set();
        }

        public void Stop()
        {
            __shutdownEvent.Set();
        }

        /// <summary>
        /// Follows the same wait pattern as AutoLogoffServer.Run. Shutdown is checked first, and
        /// both an update and a timeout send the current logon status. Errors are logged and the
        /// loop continues.
        /// </summary>
        protected override void Run()
        {
            Output.OutputLog(String.Format("CheckLogStatusServer.Run() - Start..."));

            __updateEvent.Reset();

            WaitHandle[] waitHandles = new WaitHandle[] { this.__shutdownEvent, this.__updateEvent };

            while (true)
            {
                try
                {
                    // Shutdown sits at index 0, so it takes priority when both events are
                    // signaled.
                    int nCause = WaitHandle.WaitAny(waitHandles, this.__milliseconds);

                    if (nCause == 0)
                    {
                        //shutdown
                        break;
                    }
                    else if (nCause == 1)
                    {
                        // The manual-reset update event must be cleared before the send, or
                        // WaitAny would keep returning 1.
                        __updateEvent.Reset();

                        //检查 是否已经配成功的验证卡，并锁屏
                        GetLogStatus();
                    }
                    else if (nCause == WaitHandle.WaitTimeout)
                    {
                        //检查 是否已经配成功的验证卡，并锁屏
                        GetLogStatus();
                    }
                    else
                    {
                        // Only an unexpected WaitAny index reaches this. The exception is logged
                        // by the catch below.
                        throw new ExceptionEx("WaitHandle.WaitAny", "未知信号量");
                    }
                }
                catch (ExceptionEx e)
                {
                    Output.OutputLog(String.Format("CheckLogStatusServer.Run() - ExceptionEx: {0} - {1}", e.GetWhere(), e.GetMessage()));
                }
                catch (Exception e1)
                {
                    Output.OutputLog(String.Format("CheckLogStatusServer.Run() - Unexpected Exception: {0}", e1.ToString()));
                }
            }
            // Leaves the shutdown event unsignaled, so a later Run does not stop on its first
            // wait.
            __shutdownEvent.Reset();

            Output.OutputLog(String.Format("CheckLogStatusServer.Run() - end!", 0));
        }

        /// <summary>
        /// Reads the logon status from the remote-control interface and sends it to the server
        /// through a new controller with this thread's key.
        /// </summary>
        private bool GetLogStatus()
        {
            ClientController clientController = new ClientController(
                SocketAddr.ToString(__config.IP),
                SocketAddr.ToString(__config.ServerIP),
                __config.ServerPort,
                __config.WaitAnswerTimeout);
            clientController.SetKey(__key, __keyLen);

            LogStatus flag = __remoteControl.GetLogStatus();
            clientController.SendLogStatus(flag);

            return true;
        }

    }

    /// <summary>
    /// Holds the connection settings and key for server requests. Each request method builds its
    /// own ClientController from them. Init must run before any request, because it sets these
    /// fields and starts the cache that stores unconfirmed logon and logoff records.
    /// </summary>
    public class Client
    {
        private String __ip;
        private String __serverIP;
        private int __serverPort;
        private int __waitAnswerTimeout;

        /// <summary>
        /// Gives the current server time that is stamped on records cached when the server does not
        /// confirm them.
        /// </summary>
        private TimeBaseLine __timeBaseLine;
        /// <summary>
        /// Local store for logon and logoff records. It is started in Init and stopped in Stop.
        /// </summary>
        private ClientCache __cache;

        /// <summary>
        /// A private copy of the key passed to Init, handed to every controller this class creates.
        /// It is null with length 0 when no key was given.
        /// </summary>
        private byte[] __pKey;
        private int __keyLen;

        /// <summary>
        /// Only stores the time baseline and creates the cache. No connection settings exist until
        /// Init is called.
        /// </summary>
        public Client(
            TimeBaseLine timeBaseLine)
        {
            this.__timeBaseLine = timeBaseLine;

            __cache = new ClientCache();
            __pKey = null;
            __keyLen = 0;
        }

        /// <summary>
        /// Stores the settings, copies the key, passes the same settings to the cache and starts
        /// it. keyLen must not exceed pKey's length, or Array.Copy throws.
        /// </summary>
        public void Init(
            String ip,
            String serverIP, 
            int serverPort, 
            int waitAnswerTimeout,
            byte[] pKey,
            int keyLen)
        {
            __ip = ip;
            __serverIP = serverIP;
            __serverPort = serverPort;
            __waitAnswerTimeout = waitAnswerTimeout;

            if (pKey != null)
            {
                __keyLen = keyLen;
                __pKey = new byte[__keyLen];
                Array.Copy(pKey, __pKey, __keyLen);
            }
            else
            {
                __keyLen = 0;
                __pKey = null;
            }

            // The cache gets the same address, port, timeout and key as the direct requests.
            __cache.SetCommConfig(__ip, 
                __serverIP, 
                __serverPort, 
                __waitAnswerTimeout,
                __pKey,
                __keyLen);

            __cache.Start();
        }

        /// <summary>
        /// Stops only the cache. Request methods do not depend on this object's lifetime, because
        /// each one builds its own controller.
        /// </summary>
        public void Stop()
        {
            __cache.Stop();
        }

        /// <summary>
        /// join server and get authentication information of assigned card
        /// </summary>
        /// <param name="card">the card need to be authenticated</param>
        /// <param name="userInfo">authentication information</param>
        /// <returns>result of the request</returns>
        public SENDCMD_RESULT RequestAuthentication(
            uint card, 
            ref USERINFO userInfo,
            ref PROJECTINFO lastProject,
            ref byte useTwoReadCard)
        {
            // The controller's result is returned unchanged, and the ref arguments are filled by
            // the controller.
            ClientController clientController = new ClientController(__ip, 
                __serverIP, 
                __serverPort,
                __waitAnswerTimeout);

            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestAuthentication(card,
                ref userInfo,
                ref lastProject,
                ref useTwoReadCard);
        }

        /// <summary>
        /// Fills equipmentID through the controller and returns its result code.
        /// </summary>
        public SENDCMD_RESULT RequestEquipmentID(
            ref Guid equipmentID)
        {
            ClientController clientController = new ClientController(__ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestEquipmentID(ref equipmentID);
        }

        /// <summary>
        /// Gina Request user authentication by password
        /// </summary>
        public SENDCMD_RESULT RequestAuthenticationByPassword(
            UInt32 card,
            string pwd,
            ref USERINFO userInfo,
            ref PROJECTINFO lastProject,
            ref byte useTwoReadCard)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestAuthenticationByPassword(
               card,
               pwd,
               ref userInfo,
               ref lastProject,
               ref useTwoReadCard);
        }

        /// <summary>
        /// Gina Request user authentication by user name and password
        /// </summary>
        public SENDCMD_RESULT RequestAuthenticationByUserAndPassword(
            string username,
            string password,
            ref USERINFOMATION userinformation,
            ref USERINFO userInfo,
            ref PROJECTINFO lastProject,
            ref byte useTwoReadCard)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestAuthenticationByUserAndPassword(
                username,
                password,
                ref userinformation,
                ref userInfo,
                ref lastProject,
                ref useTwoReadCard);
        }

        /// <summary>
        /// Sends a logon for the card and project. It returns false only when the server does not
        /// confirm and the local cache also rejects the record. isCache tells the caller whether
        /// the record went to the cache.
        /// </summary>
        public bool RequestOn(
            uint card,
            PROJECTINFO project,
            ref LOGONINFO logonInfo,
            ref bool isCache)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            
            clientController.SetKey(__pKey, __keyLen);

            // Reset first so that a confirmed request reports false even if the caller passed
            // true.
            isCache = false;
            // A new id is made before sending, so the server request and any cached fallback
            // record carry the same operationID.
            logonInfo.operationID = Guid.NewGuid();

            if (!clientController.RequestOn(card, project, ref logonInfo))
            {
                //服务器没有确认成功，说明服务器没有打开
                isCache = true;

                //当网络无法联通server时，做特殊处理(将开机信息保存到本地，待联通后再上传)
                //用本机的时钟开仪器等等
                SystemTime date = new SystemTime();
                // In the fallback, the logon time is the current server-baseline time, and
                // auto_off_ms and warn are set to 0.
                __timeBaseLine.GetCurrentServerTime(ref date);
                logonInfo.logonTime.Init(date.GetAsSystemTime());
                logonInfo.auto_off_ms = 0;
                logonInfo.warn = 0;
                logonInfo.userInfo.card = card;

                // The cached record uses the same timestamp and operationID that were written into
                // logonInfo.
                if (!__cache.Append(
                    card, 
                    project, 
                    date, 
                    logonInfo.operationID))
                {
                    // Clearing the id tells the caller that no logon was recorded anywhere.
                    logonInfo.operationID = Guid.Empty;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a logon record with a caller-supplied time directly to the cache, without
        /// contacting the server. It returns what Append returns.
        /// </summary>
        public bool OffLineOn(
            UInt32 card,
            SYSTEMTIME onTime,
            PROJECTINFO project,
            Guid operationID)
        {
            return __cache.Append(card,
                    project,
                    new SystemTime(onTime),
                    operationID);
        }

        /// <summary>
        /// Sends a logoff. If the server does not confirm, the record is cached with the current
        /// server-baseline time. False means both the request and the cache failed.
        /// </summary>
        public bool RequestOff(
            uint card, 
            Guid operationID,
            FEEDBACK feedback,
            bool isSample,
            uint sampleNum)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            if (!clientController.RequestOff(
                card, 
                operationID, 
                feedback,
                isSample,
                sampleNum))
            {
                //服务器没有确认成功，说明服务器没有打开
                //当网络无法联通server时，说明还没有真正开机
                //关机设备的时间就是开机设备的时间
                SystemTime date = new SystemTime();
                __timeBaseLine.GetCurrentServerTime(ref date);

                // This overload carries the sample flag and sample count together with the
                // feedback.
                if (!__cache.Append(card,
                    operationID, 
                    feedback, 
                    date,
                    isSample,
                    sampleNum))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Records a logoff with a caller-supplied time in the cache only. The server is not
        /// contacted here.
        /// </summary>
        public bool ClientOff(
            uint card,
            Guid operationID,
            FEEDBACK feedback,
            SystemTime offTime)
        {
            if (!__cache.Append(card,
                operationID,
                feedback,
                offTime))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The controller fills cards directly, and its success flag is returned.
        /// </summary>
        public bool RequestCardReg(
            ref CARDREGISTRY cards)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestCardReg(ref cards);
        }

        /// <summary>
        /// Pages through the equipment's users and adds each card and name to userCards. It returns
        /// false on a failed request, a malformed buffer or any exception, and entries added before
        /// a failure stay in userCards.
        /// </summary>
        public bool RequestUserCards(
            UserCards userCards)
        {
            try
            {
                ClientController clientController = new ClientController(
                    __ip,
                    __serverIP,
                    __serverPort,
                    __waitAnswerTimeout);
                clientController.SetKey(__pKey, __keyLen);
                // The index of the first user to request. It grows by each reply's totalUsers, and
                // paging stops when a reply reports 0.
                UInt16 userNo = 0;

                // Each entry starts with a 4-byte card number, followed by a NUL-terminated name.
                int offset = 4;     //字节长度
                int total_users = 0;

                do
                {
                    REPLY_CMD_GETEQUIPMENTUSERS userBuffer = new REPLY_CMD_GETEQUIPMENTUSERS();
                    userBuffer.Init();

                    // A failed page aborts the whole listing with false.
                    if (!clientController.RequestUserCards(userNo, ref userBuffer))
                    {
                        return false;
                    }

                    Output.OutputLog(String.Format("Client.RequestUserCards ... totalUser:{0}",
                            userBuffer.totalUsers));

                    int cur_index = 0;

                    for (int i = 0; i < userBuffer.totalUsers; i++)
                    {
                        // Fails when fewer than 4 bytes remain for a card number. For a 10-byte
                        // buffer, cur_index may be at most 6.
                        if (userBuffer.users == null || cur_index < 0 || cur_index > userBuffer.users.Length - offset)
                        {
                            return false;
                        }

                        // BitConverter reads the 4 bytes in the machine's byte order.
                        uint card = BitConverter.ToUInt32(userBuffer.users, cur_index);
                        // A card number of 0 ends this page early, but paging still advances by
                        // the reported totalUsers.
                        if (card == 0)
                        {
                            break;
                        }

                        cur_index += offset;

                        //从cur_index 查找cstr ,解析用户名字
                        int index = -1;

                        // Searches for the NUL after the card number that ends the name.
                        for (int j = cur_index; j < userBuffer.users.Length; j++)
                        {
                            if (userBuffer.users[j] == 0)
                            {
                                index = j;
                                break;
                            }
                        }

                        // No NUL found leaves index at -1, which fails the reply.
                        if (index < cur_index)
                        {
                            return false;
                        }

                        // Worked example: the card occupies bytes 0 to 3 and "ab" plus NUL
                        // occupies bytes 4 to 6. So cur_index is 4, index is 6, the name is 2
                        // bytes long, and the next entry starts at 7.
                        byte[] name = new byte[index - cur_index];
                        Array.Copy(userBuffer.users, cur_index, name, 0, index - cur_index);
                        string userName = Encoding.Default.GetString(name);

                        Output.OutputLog(string.Format("Client.RequestUserCards - userNo:{0} card:{1} name:{2}",
                            i, card, userName));

                        userCards.Add(card, StringOperation.ToUnicodeString(userName));

                        cur_index = index + 1;
                    }

                    // Example: replies reporting 30 and then 0 users lead to requests at userNo 0
                    // and 30, and the loop ends after the second reply.
                    total_users = userBuffer.totalUsers;
                    userNo += (UInt16)total_users;
                }
                while (total_users > 0);

                return true;
            }
            catch (Exception e)
            {
                Output.OutputLog(string.Format("Client.RequestUserCards - Exception:{0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Pages through the admin cards and writes card, name and password into cards.cards,
        /// starting at the index equal to userNo. Unlike RequestUserCards, a malformed entry ends
        /// only the current page, and a failed request returns false.
        /// </summary>
        public bool RequestAdminUserCardReg(
            ref ADMINUSERCARDREGISTRY cards)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);
            // The start index for each page request. It grows by totalAdminUserCards until a reply
            // reports 0.
            UInt16 userNo = 0;

            int offset = 4;     //字节长度
            int total_users = 0;

            do
            {
                REPLY_CMD_ADMINUSERCARDREGISTRY buffer = new REPLY_CMD_ADMINUSERCARDREGISTRY();

                if (!clientController.RequestAdminUserCardReg(userNo, ref buffer))
                {
                    return false;
                }

                Output.OutputLog(String.Format("Client.RequestAdminUserCardReg ... totalAdminUserCards:{0}",
                        buffer.totalAdminUserCards));

                int cur_index = 0;

                // j follows the absolute slot in cards.cards, starting at userNo, and writes stop
                // at slot 99 whatever the reply reports.
                for (int i = 0, j = userNo; i < buffer.totalAdminUserCards && j < 100; i++, j++)
                {
                    //4个字节，转成unit32即可
                    if (buffer.buffer == null || cur_index < 0 || cur_index > buffer.buffer.Length - offset)
                    {
                        break;
                    }

                    // Each entry is a 4-byte card number, then a NUL-terminated name, then a
                    // NUL-terminated password. A card of 0 ends the page.
                    uint card = BitConverter.ToUInt32(buffer.buffer, cur_index);
                    if (card == 0)
                    {
                        break;
                    }

                    cur_index += offset;

                    //从cur_index 查找cstr ,解析用户名 到'\0'
                    int index = 0;

                    // index starts at 0, so "not found" also reads as 0 and is caught by the check
                    // below.
                    for (int k = cur_index; k < buffer.buffer.Length; k++)
                    {
                        if (buffer.buffer[k] == 0)
                        {
                            index = k;
                            break;
                        }
                    }

                    // Missing terminators end this page's parsing without failing the call.
                    if (index == 0 || index < cur_index) break;

                    byte[] name = new byte[index - cur_index];
                    Array.Copy(buffer.buffer, cur_index, name, 0, index - cur_index);

                    string userName = Encoding.Default.GetString(name);

                    cur_index = index + 1;

                    //passwd
                    index = 0;

                    // The password string starts right after the name's NUL.
                    for (int k = cur_index; k < buffer.buffer.Length; k++)
                    {
                        if (buffer.buffer[k] == 0)
                        {
                            index = k;
                            break;
                        }
                    }

                    if (index == 0 || index < cur_index) break;

                    byte[] passwd = new byte[index - cur_index];
                    Array.Copy(buffer.buffer, cur_index, passwd, 0, index - cur_index);

                    string pwd = Encoding.Default.GetString(passwd);

                    cur_index = index + 1;


                    {
                        // Slot j must exist in cards.cards, or the assignment throws.
                        cards.cards[j].card = card;
                        cards.cards[j].userName = userName;
                        cards.cards[j].password = pwd;
                    }

                }

                // Paging advances by the reported count even when parsing stopped early, so the
                // next request starts after the whole reported page.
                total_users = buffer.totalAdminUserCards;
                userNo += (UInt16)total_users;
            }
            while (total_users > 0);

            return true;
        }

        /// <summary>
        /// Fills version through a new controller and returns its success flag.
        /// </summary>
        public bool RequestVersion(ref GINAVERSION version)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestGinaVersion(ref version);
        }

        public bool RequestLastVersion()
        {
            return false;
        }

        /// <summary>
        /// Returns the controller's success flag directly, with no fallback values.
        /// AutoLogoffServer.RequestAppointmentInfo supplies its own fallback.
        /// </summary>
        public bool RequestAppointmentInfo(
            Guid operationID,
            ref APPOINTMENTINFO appointmentInfo,
            ref BALANCEMSG balanceMsg)
        {
            ClientController clientController = new ClientController(
                __ip,
                __serverIP,
                __serverPort,
                __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            //获取预约信息
            return clientController.RequestAppointmentInfo(
                operationID,
                ref appointmentInfo,
                ref balanceMsg);
        }


    }
}
