// 示例：扮演实验室电脑的 Windows 登录宿主（GINA），它为 CardAuthenticationLib 做的事就是这些：
// 读 welbeVia.config 和 SoftLite.db，创建 Client、离线授权记录、使用信息、登录状态、远程控制服务器，
// 在 IPC 上发布 IpcService；它对电脑的操作（开机、关机、注销）和给用户的消息只打印出来。
// 从标准输入逐条读命令，每个作业都可以手动执行。
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using com.Dorravo.Leams.CardAuthenticationLib;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.SoftACUDPLib;
using SocketAddr = com.Dorravo.Leams.UDPFrameworkLib.SocketAddr;

namespace com.Dorravo.Leams.Examples
{
    /// <summary>
    /// The three server objects built in Run and LogOn receive this instance, so their
    /// remote-control and message callbacks come back to the public methods at the end of the
    /// class; those methods only print, apart from RemoteLogoff.
    /// </summary>
    class LogonHost : IRemoteControlComputer, IMessageOut
    {
        const string Help = "swipe <card> | pwd <card> <password> | login <user> <password> | off [samples] | offline <card>"
            + " | cards | users | admins | version | id | appointment | quit";

        /// <summary>
        /// Built with the config file name but not read until Run calls Load; its IP, server and
        /// DHCP values feed Client.Init and the server constructors.
        /// </summary>
        ClientConfig _config = new ClientConfig(ClientConfig.ConfigFileName);
        /// <summary>
        /// One baseline object is shared by the Client, the offline record cache and each
        /// AutoLogoffServer.
        /// </summary>
        TimeBaseLine _timeBaseLine = new TimeBaseLine();
        UsingInfo _usingInfo = new UsingInfo();
        LogonStatus _logonStatus = new LogonStatus();
        Client _client;
        ClientOfflineRecordCache _offlineRecords;
        /// <summary>
        /// Null until the first successful LogOn; the appointment command and StopThreads test it
        /// before use.
        /// </summary>
        AutoLogoffServer _autoLogoff;
        CheckLogStatusServer _checkLogStatus;

        static void Main()
        {
            new LogonHost().Run();
        }

        void Run()
        {
            _config.Load();
            // The connection string is set after the config is loaded and before the other local
            // state is loaded and any server is created.
            DataStorageHepler.connectionString = "Data Source=" + ClientConfig.MdbFileName;
            _timeBaseLine.Load();
            _usingInfo.Load();
            _logonStatus.Load();
            _client = new Client(_timeBaseLine);
            // The config keeps addresses as numbers; SocketAddr.ToString turns them into the text
            // form that Init takes.
            _client.Init(SocketAddr.ToString(_config.IP), SocketAddr.ToString(_config.ServerIP), _config.ServerPort,
                _config.WaitAnswerTimeout, _config.DHCPCodeArray, _config.DHCPCodeArrayLength);
            _offlineRecords = new ClientOfflineRecordCache(_timeBaseLine);
            RemoteControlServer remoteControlServer = new RemoteControlServer(this, _config, _offlineRecords,
                _config.ThreadPoolConfig, _config.RemoteCtrlServerConfig, _config.DHCPCodeArray, _config.DHCPCodeArrayLength);
            remoteControlServer.Start();

            IpcService ipcService = new IpcService();
            ipcService.SetController(_config.Controllers);
            // Publishes the one ipcService instance under IpcService.IpcName on the channel named
            // IpcService.IpcPortName, for as long as the process runs.
            ChannelServices.RegisterChannel(new IpcChannel(IpcService.IpcPortName), false);
            RemotingServices.Marshal(ipcService, IpcService.IpcName);

            Console.WriteLine(Help);
            string line;
            // Reading stops at end of input or at a line that is "quit" after trimming, and then
            // the shutdown steps below run.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // RemoveEmptyEntries makes repeated spaces act as one, and a blank line gives an
                // empty array, which reaches the default case and prints Help.
                string[] args = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Bad numbers and missing arguments throw, for example "swipe" alone indexes past
                // the array; only the message is printed and the loop goes on.
                try
                {
                    Command(args);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // Stops the logon-time servers first, then the remote control server, then the client.
            StopThreads();
            remoteControlServer.Stop();
            _client.Stop();
        }

        void Command(string[] args)
        {
            USERINFO user = new USERINFO();
            PROJECTINFO project = new PROJECTINFO();
            byte useTwoReadCard = 0;
            // No words gives "", which falls to the default case.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "swipe":
                    {
                        uint card = uint.Parse(args[1]);
                        SENDCMD_RESULT result = _client.RequestAuthentication(card, ref user, ref project, ref useTwoReadCard);
                        // Offline fallback happens only when the request itself failed (CMDFAILED)
                        // and the cache authorizes this card; other failure results are passed on
                        // as they are. The project is reset with Init and the result is forced to
                        // success so that LogOn continues.
                        if (result == SENDCMD_RESULT.SENDCMD_RESULT_CMDFAILED && _offlineRecords.CheckAuthorization(card))
                        {
                            MessageOut("服务器不在，离线授权记录允许开机");
                            project.Init();
                            result = SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL;
                        }
                        LogOn(result, card, project);
                        break;
                    }
                case "pwd":
                    {
                        uint card = uint.Parse(args[1]);
                        LogOn(_client.RequestAuthenticationByPassword(card, args[2], ref user, ref project, ref useTwoReadCard), card, project);
                        break;
                    }
                case "login":
                    {
                        // No card is typed here; LogOn gets the card from the user record that
                        // this call fills.
                        SENDCMD_RESULT result = _client.RequestAuthenticationByUserAndPassword(args[1], args[2],
                            ref _usingInfo.Userinformation, ref user, ref project, ref useTwoReadCard);
                        LogOn(result, user.card, project);
                        break;
                    }
                case "off":
                    // "off" with no number gives 0, and LogOff then reports no samples; "off 3"
                    // reports 3 samples.
                    LogOff(args.Length > 1 ? uint.Parse(args[1]) : 0);
                    break;
                case "offline":
                    Console.WriteLine("离线授权: {0}", _offlineRecords.CheckAuthorization(uint.Parse(args[1])));
                    break;
                case "cards":
                    {
                        CARDREGISTRY cards = new CARDREGISTRY();
                        Console.WriteLine(_client.RequestCardReg(ref cards) ? string.Join(";", cards.cards) : "failed");
                        break;
                    }
                case "users":
                    {
                        UserCards userCards = new UserCards();
                        _client.RequestUserCards(userCards);
                        foreach (uint card in userCards.UserCardList.Keys)
                        {
                            Console.WriteLine("{0} {1}", card, userCards.UserCardList[card]);
                        }
                        break;
                    }
                case "admins":
                    {
                        ADMINUSERCARDREGISTRY admins = new ADMINUSERCARDREGISTRY();
                        admins.Init();
                        _client.RequestAdminUserCardReg(ref admins);
                        // A card of 0 ends the list early; otherwise the loop runs to the end of
                        // the array.
                        for (int i = 0; i < admins.cards.Length && admins.cards[i].card != 0; i++)
                        {
                            Console.WriteLine("{0} {1}", admins.cards[i].card, admins.cards[i].userName);
                        }
                        break;
                    }
                case "version":
                    {
                        GINAVERSION version = new GINAVERSION();
                        Console.WriteLine(_client.RequestVersion(ref version) ? version.ToString() : "failed");
                        break;
                    }
                case "id":
                    {
                        Guid equipmentId = Guid.Empty;
                        // Prints the call's result and the ID; if the call does not fill it,
                        // Guid.Empty is printed.
                        Console.WriteLine("{0} {1}", _client.RequestEquipmentID(ref equipmentId), equipmentId);
                        break;
                    }
                case "appointment":
                    // Does nothing before the first successful logon.
                    if (_autoLogoff != null)
                    {
                        _autoLogoff.RequestAppointmentInfo();
                    }
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        /// <summary>
        /// 授权通过后开机：保存使用信息和登录状态，启动自动注销和登录状态上报
        /// </summary>
        void LogOn(SENDCMD_RESULT result, uint card, PROJECTINFO project)
        {
            // Three checks run in order and each one returns early with a message: authorization,
            // the card's current usage status, and the RequestOn call.
            if (result != SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL)
            {
                MessageOut(String.Format("卡 {0} 未获授权: {1}", card, result));
                return;
            }
            UsingStatus status = _usingInfo.GetStatus(card);
            // Any status other than Empty blocks a new logon until LogOff clears it.
            if (status != UsingStatus.Empty)
            {
                MessageOut(String.Format("仪器正在使用（{0}），请先关机", status));
                return;
            }

            LOGONINFO logonInfo = new LOGONINFO();
            logonInfo.Init();
            bool isCache = false;
            // isCache comes back true when the logon was taken offline; the message then says it
            // will be sent once the server is back.
            if (!_client.RequestOn(card, project, ref logonInfo, ref isCache))
            {
                MessageOut("开机失败");
                return;
            }
            // LogonInfo and ProjectInfo are set before Logon() is called, and only after that is
            // the status marked as LOGGEDON.
            _usingInfo.LogonInfo = logonInfo;
            _usingInfo.ProjectInfo = project;
            _usingInfo.Logon();
            _logonStatus.UpdateLogonStatus(LogStatus.LOGGEDON);
            MessageOut(String.Format("{0} 已开机{1}", logonInfo.userInfo.userName, isCache ? "（脱机，服务器恢复后补传）" : ""));

            // New server instances are created for each logon and tied to its operationID; the
            // auto-logoff server asks for appointment data before it starts.
            _autoLogoff = new AutoLogoffServer(_config, _timeBaseLine, _usingInfo, logonInfo.operationID, this, this);
            _autoLogoff.RequestAppointmentInfo();
            _autoLogoff.Start();
            _checkLogStatus = new CheckLogStatusServer(_config, this);
            _checkLogStatus.Start();
        }

        void LogOff(uint sampleNum)
        {
            FEEDBACK feedback = new FEEDBACK();
            feedback.Init();
            LOGONINFO logonInfo = _usingInfo.GetLogonInfo();
            // Guid.Empty as the operation ID means nothing is logged on, so there is nothing to
            // send or clear.
            if (logonInfo.operationID == Guid.Empty)
            {
                MessageOut("仪器没有在使用");
                return;
            }
            // The sample flag is true only when sampleNum is positive.
            _client.RequestOff(logonInfo.userInfo.card, logonInfo.operationID, feedback, sampleNum > 0, sampleNum);
            _usingInfo.Logoff();
            _logonStatus.UpdateLogonStatus(LogStatus.LOGGEDOFF);
            StopThreads();
            MessageOut("已关机");
        }

        void StopThreads()
        {
            // _checkLogStatus is created together with _autoLogoff, so a non-null _autoLogoff
            // means both exist. The fields are not reset to null, so a later call stops the same
            // instances again.
            if (_autoLogoff != null)
            {
                _autoLogoff.Stop();
                _checkLogStatus.Stop();
            }
        }

        public void MessageOut(string msg)
        {
            Console.WriteLine("[消息] " + msg);
        }

        /// <summary>
        /// Only prints the card and appointment and reports success; the usage and logon state stay
        /// unchanged.
        /// </summary>
        public bool RemoteOpen(LOGONINFO loginfo, PROJECTINFO projectInfo)
        {
            MessageOut(String.Format("远程开机: 卡 {0} 预约 {1}", loginfo.userInfo.card, projectInfo.appointmentId));
            return true;
        }

        public bool RemoteShutdown()
        {
            MessageOut("远程关机");
            return true;
        }

        /// <summary>
        /// Returns whatever LogOn or LogOff last stored.
        /// </summary>
        public LogStatus GetLogStatus()
        {
            return _logonStatus.GetLogonStatus();
        }

        public long GetIPAddress()
        {
            return _config.IP;
        }

        /// <summary>
        /// Goes through the normal LogOff with zero samples and returns true even when nothing was
        /// in use.
        /// </summary>
        public bool RemoteLogoff()
        {
            MessageOut("注销");
            LogOff(0);
            return true;
        }
    }
}
