/*
 * xUnit tests of the lab-computer card library, run in the "LEAMS server" collection against the
 * server from ServerFixture. Each test instance makes a new temp folder holding copies of the
 * local database and config file. It then points the static DataStorageHepler.connectionString at
 * that folder. The tests cover config round trips, online logon and logoff, caching while the
 * server is down, offline authorization windows, pushes from a remote controller, auto-logoff
 * warnings, the IPC service and BLE record storage.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Text;
using System.Threading;
using com.Dorravo.Leams.CardAuthenticationLib;
using com.Dorravo.Leams.CardAuthenticationLib.BLE;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.SoftACUDPLib;
using Xunit;

namespace Leams.Tests
{
    /// <summary>
    /// 实验室电脑的卡认证库（com.Dorravo.Leams.CardAuthenticationLib），如登录宿主那样使用；各测试用 SoftLite.db、welbeVia.config 的新副本
    /// </summary>
    [Collection("LEAMS server")]
    public class CardAuthenticationTests
    {
        ServerFixture _server;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder; the
        /// folder is not deleted here.
        /// </summary>
        string _dir = NewLabComputer();
        TimeBaseLine _timeBaseLine = new TimeBaseLine();
        /// <summary>
        /// Records the messages and logoffs that the code under test sends to the host, as the
        /// asserts on Messages and Logoffs show.
        /// </summary>
        HostComputer _host = new HostComputer();

        public CardAuthenticationTests(ServerFixture server)
        {
            _server = server;
            _timeBaseLine.Load();
        }

        /// <summary>
        /// 实验室电脑的新文件夹：SoftLite.db 与 welbeVia.config 的副本，DataStorageHepler 指向它
        /// </summary>
        public static string NewLabComputer()
        {
            // The "N" format gives 32 hex digits with no dashes, which makes each folder name
            // unique.
            string dir = Path.Combine(Path.GetTempPath(), "leams-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The source names are relative, so the files are copied from the working directory.
            File.Copy(ClientConfig.MdbFileName, Path.Combine(dir, ClientConfig.MdbFileName));
            File.Copy(ClientConfig.ConfigFileName, Path.Combine(dir, ClientConfig.ConfigFileName));
            // This is a static field, so every later DataStorageHepler call in the process uses
            // this test's copy of the database.
            DataStorageHepler.connectionString = "Data Source=" + Path.Combine(dir, ClientConfig.MdbFileName);
            return dir;
        }

        /// <summary>
        /// Asserting that Load succeeds makes a config that cannot be read fail the test at this
        /// point.
        /// </summary>
        public static ClientConfig Config(string dir)
        {
            ClientConfig config = new ClientConfig(Path.Combine(dir, ClientConfig.ConfigFileName));
            Assert.True(config.Load());
            return config;
        }

        ClientConfig Config()
        {
            return Config(_dir);
        }

        Client NewClient()
        {
            Client client = new Client(_timeBaseLine);
            // Connects to the fixture's current port on the loopback address.
            client.Init("127.0.0.1", "127.0.0.1", _server.Port, 1000, null, 0);
            return client;
        }

        /// <summary>
        /// Local time offset by the given minutes; Now(-60) is one hour ago.
        /// </summary>
        public static SystemTime Now(int minutes)
        {
            SystemTime time = new SystemTime();
            time.Init(DateTime.Now.AddMinutes(minutes));
            return time;
        }

        /// <summary>
        /// Polls up to 300 times at 50 ms intervals, about 15 seconds. The condition is then
        /// asserted once more, so it runs up to 301 times, including any side effects it has.
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ConfigIsReadFromWelbeViaConfigAndWrittenBack()
        {
            ClientConfig config = Config();
            Assert.Equal("127.0.0.1", config.ServerIPToString);
            Assert.Equal(5103, config.ServerPort);
            Assert.Equal(5104, config.RemoteCtrlServerConfig.PortToListenOn);
            Assert.Equal(10, config.AlarmMinute);
            Assert.Equal(WelbeViaSample.SAMPLE_YES, config.SampleMode);
            Assert.Null(config.DHCPCodeArray);

            CARDREGISTRY cards = new CARDREGISTRY();
            cards.Init();
            cards.cards[0] = 20001;
            Assert.True(config.CardRegistry(cards));
            // Two admin records packed back to back, each a 4-byte card followed by a
            // zero-terminated name and password. The first is 4+7+7 = 18 bytes, so the second card
            // goes at offset 18. The values include &, <, >, " and ', which the reread checks
            // after the XML has been written and read back.
            byte[] admins = Encoding.UTF8.GetBytes("\0\0\0\0wangwu\0secret\0\0\0\0\0R&D <lab>\0a\"b'c\0");
            Array.Copy(BitConverter.GetBytes(20001u), admins, 4);
            Array.Copy(BitConverter.GetBytes(20002u), 0, admins, 18, 4);
            Assert.True(config.AppendAdminUserCard(0, 2, admins));

            // A new ClientConfig loads the file from disk, which proves the values were saved
            // rather than only held in memory.
            ClientConfig reread = Config();
            Assert.Equal(cards.cards, reread.Cards.cards);
            Assert.Equal("wangwu", reread.AdminUserCards.cards[0].userName);
            Assert.Equal("secret", reread.AdminUserCards.cards[0].password);
            Assert.Equal("R&D <lab>", reread.AdminUserCards.cards[1].userName);
            Assert.Equal("a\"b'c", reread.AdminUserCards.cards[1].password);

            // 设置的用户卡列表是副本：调用者清空自己的列表不影响配置
            UserCards users = new UserCards();
            users.Add(10001, "张三");
            Assert.True(config.SetUserCrads(users));
            users.Clear();
            UserCards listed = new UserCards();
            Assert.True(config.GetUserCrads(listed));
            Assert.Equal("张三", listed.UserCardList[10001]);
            // The instance loaded earlier keeps its port after the later saves.
            Assert.Equal(5103, reread.ServerPort);
        }

        [Fact]
        public void CardSwipeLogsOnKeepsTheUsageAndShowsTheAppointmentThenLogsOff()
        {
            Client client = NewClient();
            try
            {
                USERINFO user = new USERINFO();
                PROJECTINFO project = new PROJECTINFO();
                byte useTwoReadCard = 0;
                // Asks the server to authenticate card 10002, which fills the user and project.
                Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestAuthentication(10002, ref user, ref project, ref useTwoReadCard));
                LOGONINFO logon = new LOGONINFO();
                logon.Init();
                bool isCache = true;
                // isCache starts as true, so the assert below shows that RequestOn cleared it
                // because the logon reached the server.
                Assert.True(client.RequestOn(10002, project, ref logon, ref isCache));
                Assert.False(isCache);

                UsingInfo usingInfo = new UsingInfo();
                usingInfo.LogonInfo = logon;
                usingInfo.ProjectInfo = project;
                // Logon stores the usage, and UpdateLogonStatus stores the status. The new
                // UsingInfo and LogonStatus objects below read both back from storage.
                usingInfo.Logon();
                new LogonStatus().UpdateLogonStatus(LogStatus.LOGGEDON);
                UsingInfo kept = new UsingInfo();
                Assert.True(kept.Load());
                Assert.Equal(logon.operationID, kept.GetOperationID());
                Assert.Equal("AP-0001", kept.GetProjcetInfo().appointmentId);
                // The card that logged on is SameUser, and any other card is NewUser.
                Assert.Equal(UsingStatus.SameUser, kept.GetStatus(10002));
                Assert.Equal(UsingStatus.NewUser, kept.GetStatus(10001));
                LogonStatus logonStatus = new LogonStatus();
                Assert.True(logonStatus.Load());
                Assert.Equal(LogStatus.LOGGEDON, logonStatus.GetLogonStatus());

                ClientConfig config = Config();
                // The copied config file has port 5103, so it is replaced with the fixture's port
                // before the appointment request.
                config.ServerPort = _server.Port;
                new AutoLogoffServer(config, _timeBaseLine, kept, logon.operationID, _host, _host).RequestAppointmentInfo();
                // Single also asserts that exactly one message was shown.
                Assert.Contains("王五", _host.Messages.Single());

                FEEDBACK feedback = new FEEDBACK();
                feedback.Init();
                Assert.True(client.RequestOff(10002, logon.operationID, feedback, true, 2));
                kept.Logoff();
                Assert.Equal(UsingStatus.Empty, new UsingInfo().GetStatus(10002));
                // After a logoff that reached the server, the local cache is empty.
                Assert.Null(DataStorageHepler.GetCache());
            }
            finally
            {
                // Stop runs in finally so that the client's threads end even when an assert fails.
                client.Stop();
            }
        }

        [Fact]
        public void OnAndOffWhileTheServerIsAwayAreCachedAndSentInOrderWhenItReturns()
        {
            // 无法发送的记录（未知命令码）不挡住后面的记录
            Assert.True(DataStorageHepler.SetCache(new byte[] { 0xEE, 1, 2 }));
            Client client = NewClient();
            // With the server down, RequestOn and RequestOff cannot reach it. isStopped records
            // whether finally must still restart the server.
            _server.Server.Stop();
            bool isStopped = true;
            try
            {
                PROJECTINFO project = new PROJECTINFO();
                project.Init();
                LOGONINFO logon = new LOGONINFO();
                logon.Init();
                // isCache starts as false, so the assert below shows that RequestOn cached the
                // logon.
                bool isCache = false;
                Assert.True(client.RequestOn(10001, project, ref logon, ref isCache));
                Assert.True(isCache);
                FEEDBACK feedback = new FEEDBACK();
                feedback.Init();
                Assert.True(client.RequestOff(10001, logon.operationID, feedback, true, 1));
                // The cached record that GetCache returns starts with the offline-on command code,
                // not the 0xEE record added first.
                Assert.Equal((byte)Command.COMMAND_ON_OFFLINE, ((byte[])DataStorageHepler.GetCache())[0]);

                // 服务器恢复；每个新缓存的命令都唤醒 ClientCache，发送最早的一条。
                // 关机只有在开机已保存后才被服务器接受，否则它会一直留在缓存的最前面
                _server.Start();
                isStopped = false;
                // Each round caches another offline-on with a new operation ID, waits 200 ms, and
                // then checks whether the first logon's operation row with SampleNum 1 is in the
                // database.
                WaitFor(() =>
                {
                    client.OffLineOn(10001, Now(0).GetAsSystemTime(), project, Guid.NewGuid());
                    Thread.Sleep(200);
                    return new Accessor<DbTests.OperationRow>().Query(
                        "SELECT EquipmentID, UserID, AppointmentID, CloseUserID FROM OperationRecord WHERE ID = @Id AND SampleNum = 1",
                        new SqlParameter("@Id", logon.operationID)).Count == 1;
                });
            }
            finally
            {
                client.Stop();
                // The server is restarted only if the test failed before restarting it, so later
                // tests in the collection find it running.
                if (isStopped)
                {
                    _server.Start();
                }
            }
        }

        [Fact]
        public void OfflineAuthorizationHoldsOnlyWithinItsTimeWindow()
        {
            ClientOfflineRecordCache records = new ClientOfflineRecordCache(_timeBaseLine);
            // Card 10001's window covers now and card 10002's starts in 30 minutes. Card 10003's
            // ended a minute ago. Card 20001 is also given a name and a password.
            Assert.True(records.AddOfflineRecord(10001, "张三", Now(-60), Now(60), 1));
            Assert.True(records.AddOfflineRecord(10002, "李四", Now(30), Now(60), 1));
            Assert.True(records.AddOfflineRecord(10003, "王五", Now(-60), Now(-1), 1));
            Assert.True(records.AddOfflineRecord(20001, "王五", "wangwu", "123456", Now(-60), Now(60), 2));

            Assert.True(records.CheckAuthorization(10001));
            Assert.False(records.CheckAuthorization(10002));
            Assert.False(records.CheckAuthorization(10003));
            uint card = 0;
            // A name and password login passes the matching card back through the ref argument.
            Assert.True(records.CheckAuthorization(ref card, "wangwu", "123456"));
            Assert.Equal(20001u, card);
            Assert.False(records.CheckAuthorization(ref card, "wangwu", "654321"));

            // Deleting a record removes that card's offline authorization.
            Assert.True(records.DeleteOfflineRecord(10001, 1));
            Assert.False(records.CheckAuthorization(10001));
        }

        [Fact]
        public void ServerPushesReachTheConfigAndTheOfflineStore()
        {
            ClientConfig config = Config();
            ClientOfflineRecordCache records = new ClientOfflineRecordCache(_timeBaseLine);
            records.AddOfflineRecord(10001, "张三", Now(-60), Now(60), 1);
            // The server listens on a free UDP port and writes into this test's config and offline
            // records.
            int port = HostComputer.FreeUdpPort();
            RemoteControlServer server = HostComputer.StartServer(_host, config, records, port, null);
            try
            {
                RemoteControllerClient push = new RemoteControllerClient("127.0.0.1", port, 2000);
                CARDREGISTRY cards = new CARDREGISTRY();
                cards.Init();
                cards.cards[0] = 10002;
                Assert.True(push.CardRegistry(cards));
                AdminUserCardRegistryMaker admins = new AdminUserCardRegistryMaker();
                Assert.True(admins.AddAdminUserCard(20001, "wangwu", "123456"));
                Assert.True(push.AdminUserCardRegistry(admins.GetCmd(), admins.GetCmdLength()));
                Assert.True(push.ClearOfflineRecord());

                // A new load from disk shows that the pushed card and admin registries were saved
                // to the file.
                ClientConfig saved = Config();
                Assert.Equal(10002u, saved.Cards.cards[0]);
                Assert.Equal(20001u, saved.AdminUserCards.cards[0].card);
                Assert.Equal("wangwu", saved.AdminUserCards.cards[0].userName);
                // ClearOfflineRecord removed the record for card 10001 that was added before the
                // push.
                Assert.False(records.CheckAuthorization(10001));
            }
            finally
            {
                // Stop releases the UDP port for later tests.
                server.Stop();
            }
        }

        [Fact]
        public void ListRequestsFillTheUserAndAdminCards()
        {
            Client client = NewClient();
            try
            {
                UserCards users = new UserCards();
                Assert.True(client.RequestUserCards(users));
                Assert.Equal("张三", users.UserCardList[10001]);
                // The server returns exactly one user card.
                Assert.Single(users.UserCardList);

                ADMINUSERCARDREGISTRY admins = new ADMINUSERCARDREGISTRY();
                admins.Init();
                Assert.True(client.RequestAdminUserCardReg(ref admins));
                Assert.Equal(20001u, admins.cards[0].card);
                Assert.Equal("wangwu", admins.cards[0].userName);
                // The password comes through exactly as the database row holds it; DbTests checks
                // the same string.
                Assert.Equal("e14fcd72fc01736928c70c08a0328de5", admins.cards[0].password);
                // A zero card marks the second slot as unused.
                Assert.Equal(0u, admins.cards[1].card);
            }
            finally
            {
                client.Stop();
            }
        }

        /// <summary>
        /// Test subclass that makes the usage look as if logon happened a given number of minutes
        /// ago. The protected _logonLocalTime is moved back by those minutes plus 5 seconds, so 20
        /// means 20 min 5 s ago.
        /// </summary>
        class UsedSince : UsingInfo
        {
            public UsedSince(int minutes)
            {
                LogonInfo.operationID = Guid.NewGuid();
                _logonLocalTime.Init(DateTime.Now.AddMinutes(-minutes).AddSeconds(-5));
            }
        }

        /// <summary>
        /// Starts an AutoLogoffServer for a usage of the given age and calls Update until the host
        /// has a message. It then stops the server.
        /// </summary>
        void CheckAutoLogoff(ClientConfig config, int usedMinutes)
        {
            AutoLogoffServer autoLogoff = new AutoLogoffServer(config, _timeBaseLine, new UsedSince(usedMinutes), Guid.Empty, _host, _host);
            autoLogoff.Start();
            WaitFor(() =>
            {
                autoLogoff.Update();
                return _host.Messages.Count > 0;
            });
            autoLogoff.Stop();
        }

        [Fact]
        public void AutoLogoffWarnsAtTheAlarmMinuteAndLogsOffWhenTheUseTimeIsUp()
        {
            ClientConfig config = Config();
            config.LanguageType = LanguageType.en_US;
            config.ForceLogoffMinute = 30;
            config.AlarmMinute = 10;
            config.IsForceLogoff = true;

            // 20 minutes used under a 30-minute limit leaves 10, which equals AlarmMinute, so a
            // warning is shown and no logoff happens.
            CheckAutoLogoff(config, 20);
            Assert.Contains("remaining use time is 10 minutes", _host.Messages[0]);
            Assert.Equal(0, _host.Logoffs);

            _host.Messages.Clear();
            // At 31 minutes the limit has passed, so the host gets the limit message and one
            // logoff.
            CheckAutoLogoff(config, 31);
            Assert.Contains("use time has reached", _host.Messages[0]);
            Assert.Equal(1, _host.Logoffs);

            _host.Messages.Clear();
            config.IsForceLogoff = false;
            CheckAutoLogoff(config, 31);
            // Logoffs counts across the calls on the shared _host. It stays at 1 with
            // IsForceLogoff off, although a message still appears because CheckAutoLogoff waits
            // for one.
            Assert.Equal(1, _host.Logoffs);
        }

        [Fact]
        public void IpcServiceAnswersASecondProcess()
        {
            // A channel name can be registered only once per process, so the check lets this test
            // run more than once in a process.
            if (ChannelServices.GetChannel(IpcService.IpcPortName) == null)
            {
                ChannelServices.RegisterChannel(new IpcChannel(IpcService.IpcPortName), false);
            }
            RemotingServices.Marshal(new IpcService(), IpcService.IpcName);
            // The proxy makes the calls go through the IPC channel, as a second process would.
            IpcService ipc = (IpcService)Activator.GetObject(typeof(IpcService), IpcService.IpcUrl);

            Process me = Process.GetCurrentProcess();
            // Login succeeds only with the calling process's ID and start time.
            Assert.True(ipc.Login(me.Id, me.StartTime));
            Assert.False(ipc.Login(me.Id + 1, me.StartTime));
            Assert.True(ipc.IsLogin);
            Assert.True(ipc.Logout());

            ipc.AddWaitRunApp("notepad.exe!zennorix!readme.txt");
            ipc.AddWaitRunApp("notepad.exe");
            Assert.Equal(new[] { "notepad.exe", "readme.txt" }, ipc.WaitRunApp);

            // Matches running processes whose file name contains the test host's executable name.
            // After the second call, processIds holds exactly this process.
            ipc.SetController(new[] { new Controller { ControllerType = ControllerType.Contains, File = Path.GetFileName(me.MainModule.FileName) } });
            int[] processIds;
            DateTime[] processTimes;
            ipc.ControllerProcess(out processIds, out processTimes);
            ipc.ControllerProcess(out processIds, out processTimes);
            Assert.Single(processIds, me.Id);

            // 按MD5认出正在运行的程序文件
            string md5 = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(me.MainModule.FileName))).Replace("-", "").ToLower();
            // A local instance called directly, not through the proxy.
            IpcService byMd5 = new IpcService();
            byMd5.SetController(new[] { new Controller { ControllerType = ControllerType.MD5, File = md5 } });
            byMd5.ControllerProcess(out processIds, out processTimes);
            Assert.Contains(me.Id, processIds);
        }

        [Fact]
        public void BleRecordsArePairedAndTheSerialPipeFallsBackToTheConfiguredPort()
        {
            LOGONINFO_BLE open = new LOGONINFO_BLE { Opentime = 100, Userid = 7 };
            Assert.True(DataStorageHepler.AddBLERecord(open));
            open.CloseTime = 160;
            Assert.True(DataStorageHepler.UpdateBLERecord(open));
            Assert.True(DataStorageHepler.AddBLERecord(new LOGONINFO_BLE { Opentime = 200, Userid = 8 }));

            // Looking up open time 200 returns the earlier record, with open time 100 and close
            // time 160 from the update.
            LOGONINFO_BLE previous = DataStorageHepler.GetBLERecord(200);
            Assert.Equal(100u, previous.Opentime);
            Assert.Equal(160u, previous.CloseTime);
            Assert.True(DataStorageHepler.DeleteBLERecord(100));
            Assert.Equal(1, DataStorageHepler.GetBLERecordCount());

            // The device path does not exist, so Open returns null and the port stays closed.
            BLESerialPort pipe = new BLESerialPort("/dev/ttyLEAMS-missing");
            Assert.Null(pipe.Open(true));
            Assert.False(pipe.IsOpen());
        }
    }
}
