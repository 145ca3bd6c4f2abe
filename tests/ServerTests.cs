/*
 * Starts one server on loopback against the database given in the environment, shares it with
 * every test class in the same collection, and drives its UDP commands through ClientController
 * and the registry and auto-update clients. ServerFixture builds the settings, starts the server
 * in its constructor and stops it on dispose; its Client method returns a controller aimed at that
 * server. The tests rely on rows already present in that database: card numbers and names, an
 * appointment, an equipment admin with a password, and the equipment ID. Several tests change
 * server state through logons, offline uploads and registration.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Text;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.EquipmentControllerService;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;
using Xunit;

namespace Leams.Tests
{
    /// <summary>
    /// 在本机启动的 LEAMS 服务器（连接 SQL Server 替身，LEAMS_DB_CONNECTION），各测试类共用
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// The ports are picked once, at construction, and a later Start reuses them.
        /// </summary>
        public readonly int Port = HostComputer.FreeUdpPort();
        public readonly int AutoUpdatePort = HostComputer.FreeUdpPort();
        /// <summary>
        /// Any existing file works as the update payload; the log4net assembly has a known path at
        /// run time, and the chunk test needs the file to span more than one reply.
        /// </summary>
        public readonly string GinaFile = typeof(log4net.ILog).Assembly.Location;
        public readonly NameValueCollection Settings = new NameValueCollection();
        public LeamsServer Server;

        public ServerFixture()
        {
            Settings["DbConnectionString"] = Environment.GetEnvironmentVariable("LEAMS_DB_CONNECTION");
            Settings["AddressToListenOn"] = "127.0.0.1";
            Settings["PortToListenOn"] = Port.ToString();
            // With this off, the authentication test expects useTwoReadCard to come back as 0.
            Settings["UseTwoReadCard"] = "false";
            Settings["InitialThreads"] = "2";
            Settings["MinThreads"] = "2";
            Settings["MaxThreads"] = "10";
            Settings["MaxDormantThreads"] = "5";
            Settings["PoolMaintPeriod"] = "200";
            Settings["DispatchTimeout"] = "100";
            Settings["MaxThreadsDispatchTimeout"] = "1000";
            Settings["AutoUpdatePort"] = AutoUpdatePort.ToString();
            Settings["GinaFile"] = GinaFile;
            Settings["OfflineRecordPeriod"] = "3600000";
            Start();
        }

        /// <summary>
        /// Replaces Server with a new instance on each call; a failed start throws, so no test runs
        /// without a listening server.
        /// </summary>
        public void Start()
        {
            Server = new LeamsServer(Settings);
            if (!Server.Start())
            {
                throw new InvalidOperationException("LEAMS server did not start: is the SQL Server stand-in running?");
            }
        }

        /// <summary>
        /// Returns a new controller on each call; both addresses are loopback, the first being the
        /// local IP the controller presents and the second the server, and the port is the
        /// fixture's.
        /// </summary>
        public ClientController Client()
        {
            return new ClientController("127.0.0.1", "127.0.0.1", Port, 2000);
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// xUnit creates one ServerFixture for every class in this collection, disposes it after they
    /// finish, and does not run tests of one collection in parallel.
    /// </summary>
    [CollectionDefinition("LEAMS server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    [Collection("LEAMS server")]
    public class ServerTests
    {
        ServerFixture _server;

        public ServerTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Each call gives the project a fresh ID, so tests never share a project.
        /// </summary>
        static PROJECTINFO Project(string name, string appointmentId)
        {
            PROJECTINFO project = new PROJECTINFO();
            project.Init();
            project.id = Guid.NewGuid();
            project.name = name;
            project.type = (byte)ProjectType.SEARCH;
            project.appointmentId = appointmentId;
            return project;
        }

        [Fact]
        public void ServerDoesNotStartWithoutItsDatabase()
        {
            NameValueCollection settings = new NameValueCollection(_server.Settings);
            // Points at a loopback port where no database is expected, with a 2-second connect
            // timeout so the attempt fails quickly.
            settings["DbConnectionString"] = "Data Source=127.0.0.1," + HostComputer.FreeUdpPort() + ";User ID=leams;Password=leams;Connect Timeout=2";
            try
            {
                Assert.False(new LeamsServer(settings).Start());
            }
            finally
            {
                // CommonDbHelper.DbConnectionString is static and shared with other tests, so it
                // is set back to the fixture's value whatever the start attempt did to it.
                CommonDbHelper.DbConnectionString = _server.Settings["DbConnectionString"];
            }
        }

        [Fact]
        public void CardAuthenticationIsGrantedByAuthorizationOrAppointmentAndRefusedOtherwise()
        {
            ClientController client = _server.Client();
            USERINFO user = new USERINFO();
            PROJECTINFO last = new PROJECTINFO();
            // Starts non-zero, so the later check shows the reply wrote 0.
            byte useTwoReadCard = 9;

            // Card 10002 succeeds and also gets back its name and an appointment ID in last.
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestAuthentication(10002, ref user, ref last, ref useTwoReadCard));
            Assert.Equal("李四", user.userName);
            Assert.Equal("AP-0001", last.appointmentId);
            Assert.Equal(0, useTwoReadCard);

            // Card 30001 gets a reply that refuses it.
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY, client.RequestAuthentication(30001, ref user, ref last, ref useTwoReadCard));
        }

        [Fact]
        public void PasswordAuthenticationChecksTheEquipmentAdminsPassword()
        {
            ClientController client = _server.Client();
            USERINFO user = new USERINFO();
            PROJECTINFO last = new PROJECTINFO();
            USERINFOMATION login = new USERINFOMATION();
            byte useTwoReadCard = 0;

            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestAuthenticationByPassword(20001, "123456", ref user, ref last, ref useTwoReadCard));
            // A wrong password for an admin card, and the right password on a card that is not an
            // equipment admin, are both refused.
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY, client.RequestAuthenticationByPassword(20001, "654321", ref user, ref last, ref useTwoReadCard));
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY, client.RequestAuthenticationByPassword(10001, "123456", ref user, ref last, ref useTwoReadCard));

            // Logging in by user name returns the admin's card and echoes the login name.
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestAuthenticationByUserAndPassword("wangwu", "123456", ref login, ref user, ref last, ref useTwoReadCard));
            Assert.Equal(20001u, user.card);
            Assert.Equal("wangwu", login.loginUserName);
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY, client.RequestAuthenticationByUserAndPassword("wangwu", "1234567", ref login, ref user, ref last, ref useTwoReadCard));
        }

        [Fact]
        public void OnThenOffIsRecordedOnceAndItsProjectComesBackAsTheLastProject()
        {
            ClientController client = _server.Client();
            PROJECTINFO project = Project("光谱测定", "");
            LOGONINFO logon = new LOGONINFO();
            logon.Init();
            logon.operationID = Guid.NewGuid();

            Assert.True(client.RequestOn(10001, project, ref logon));
            Assert.Equal("张三", logon.userInfo.userName);
            // Only the year is compared, so the check does not depend on the exact logon time.
            Assert.Equal(DateTime.Now.Year, logon.logonTime.wYear);

            FEEDBACK feedback = new FEEDBACK();
            feedback.Init();
            feedback.comments = "正常";
            Assert.True(client.RequestOff(10001, logon.operationID, feedback));
            // A second off for the same operation must fail, so each operation is closed only
            // once.
            Assert.False(client.RequestOff(10001, logon.operationID, feedback, true, 3));

            USERINFO user = new USERINFO();
            PROJECTINFO last = new PROJECTINFO();
            byte useTwoReadCard = 0;
            // Authenticating afterwards returns the project of the finished operation in last.
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestAuthentication(10001, ref user, ref last, ref useTwoReadCard));
            Assert.Equal(project.id, last.id);
            Assert.Equal("光谱测定", last.name);

            // Card 30001 cannot log on.
            Assert.False(client.RequestOn(30001, project, ref logon));
        }

        [Fact]
        public void OfflineOnAndOffUploadedLaterAreSavedOnce()
        {
            ClientController client = _server.Client();
            SystemTime onTime = new SystemTime();
            // Times two hours and one hour in the past, as for records kept while the computer
            // could not reach the server.
            onTime.Init(DateTime.Now.AddHours(-2));

            COMMAND_ON_OFFLINE on = new COMMAND_ON_OFFLINE();
            on.Init();
            on.onCmd.card = 10001;
            on.onCmd.project = Project("脱机测定", "");
            on.onCmd.operationID = Guid.NewGuid();
            on.onTime = onTime.GetAsSystemTime();
            byte[] onBytes = StructConvert.StructToBytes(on);
            // The same bytes are sent twice and both sends must be accepted, so a repeated upload
            // does not fail.
            Assert.True(client.SendData(onBytes, onBytes.Length));
            Assert.True(client.SendData(onBytes, onBytes.Length));

            COMMAND_OFF_OFFLINE_WITH_SAMPLE off = new COMMAND_OFF_OFFLINE_WITH_SAMPLE();
            off.Init();
            off.offCmd.card = 10001;
            // The off record refers back to the on record's operation ID.
            off.offCmd.operationID = on.onCmd.operationID;
            off.offCmd.isSample = 1;
            off.offCmd.sampleNum = 2;
            SystemTime offTime = new SystemTime();
            offTime.Init(DateTime.Now.AddHours(-1));
            off.offTime = offTime.GetAsSystemTime();
            byte[] offBytes = StructConvert.StructToBytes(off);
            Assert.True(client.SendData(offBytes, offBytes.Length));

            COMMAND_OFF_OFFLINE unknown = new COMMAND_OFF_OFFLINE();
            unknown.Init();
            unknown.offCmd.card = 10001;
            unknown.offCmd.operationID = Guid.NewGuid();
            unknown.offTime = onTime.GetAsSystemTime();
            byte[] unknownBytes = StructConvert.StructToBytes(unknown);
            // An off record for an operation ID the server never saw is refused.
            Assert.False(client.SendData(unknownBytes, unknownBytes.Length));
        }

        [Fact]
        public void CardRegistryAdminCardsAndEquipmentUsersComeFromTheEquipmentsData()
        {
            ClientController client = _server.Client();
            CARDREGISTRY cards = new CARDREGISTRY();
            Assert.True(client.RequestCardReg(ref cards));
            // Exactly one card is registered, in the first of the ten slots, and the rest are
            // zero.
            Assert.Equal(new uint[] { 20001, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, cards.cards);

            REPLY_CMD_ADMINUSERCARDREGISTRY admins = new REPLY_CMD_ADMINUSERCARDREGISTRY();
            Assert.True(client.RequestAdminUserCardReg(0, ref admins));
            // Index 0 returns the only admin; index 1 is past the end, so the total comes back as
            // 0.
            Assert.Equal(1, admins.totalAdminUserCards);
            Assert.Equal(20001u, BitConverter.ToUInt32(admins.buffer, 0));
            // After the 4-byte card number come the user name and a 32-character hex password,
            // each ending in NUL.
            Assert.Equal("wangwu\0e10adc3949ba59abbe56e057f20f883e\0", Encoding.ASCII.GetString(admins.buffer, 4, 40));
            Assert.True(client.RequestAdminUserCardReg(1, ref admins));
            Assert.Equal(0, admins.totalAdminUserCards);

            REPLY_CMD_GETEQUIPMENTUSERS users = new REPLY_CMD_GETEQUIPMENTUSERS();
            users.Init();
            Assert.True(client.RequestUserCards(0, ref users));
            Assert.Equal(1, users.totalUsers);
            Assert.Equal(10001u, BitConverter.ToUInt32(users.users, 0));
            // The name is UTF-8: two CJK characters at three bytes each plus the terminating NUL
            // give the 7 bytes read.
            Assert.Equal("张三\0", Encoding.UTF8.GetString(users.users, 4, 7));
            Assert.True(client.RequestUserCards(1, ref users));
            Assert.Equal(0, users.totalUsers);
        }

        [Fact]
        public void AppointmentInfoNamesTheNextUser()
        {
            ClientController client = _server.Client();
            LOGONINFO logon = new LOGONINFO();
            logon.Init();
            logon.operationID = Guid.NewGuid();
            // Logging on card 10002 under appointment AP-0001 creates an operation to query.
            Assert.True(client.RequestOn(10002, Project("预约测定", "AP-0001"), ref logon));

            APPOINTMENTINFO appointment = new APPOINTMENTINFO();
            BALANCEMSG balance = new BALANCEMSG();
            Assert.True(client.RequestAppointmentInfo(logon.operationID, ref appointment, ref balance));
            // Expects result 2, a named next user, and a next booking that begins exactly when the
            // current one ends, so CompareTo returns 0.
            Assert.Equal(2, appointment.result);
            Assert.Equal("王五", appointment.nextUserName);
            Assert.Equal(0, new SystemTime(appointment.curEndTime).CompareTo(new SystemTime(appointment.nextBeginTime)));

            // An unknown operation is still answered, with result 0.
            Assert.True(client.RequestAppointmentInfo(Guid.NewGuid(), ref appointment, ref balance));
            Assert.Equal(0, appointment.result);
        }

        [Fact]
        public void VersionEquipmentIdAndLogStatusAreAnswered()
        {
            ClientController client = _server.Client();
            GINAVERSION version = new GINAVERSION();
            Assert.True(client.RequestGinaVersion(ref version));
            FileVersionInfo file = FileVersionInfo.GetVersionInfo(_server.GinaFile);
            // The version must be the four file-version parts of the configured file, joined by
            // dots.
            Assert.Equal(String.Format("{0}.{1}.{2}.{3}", file.FileMajorPart, file.FileMinorPart, file.FileBuildPart, file.FilePrivatePart), version.ToString());

            Guid equipmentId = Guid.Empty;
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestEquipmentID(ref equipmentId));
            Assert.Equal(new Guid("e0000000-0000-0000-0000-000000000004"), equipmentId);

            Assert.True(client.SendLogStatus(LogStatus.LOGGEDON));
        }

        [Fact]
        public void KeyedLabComputerIsServedAndWrongEncryptionKeyIsNot()
        {
            ClientController keyed = _server.Client();
            byte[] code = Encoding.ASCII.GetBytes("0A1B2C");
            keyed.SetKey(code, code.Length);
            Guid equipmentId = Guid.Empty;
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, keyed.RequestEquipmentID(ref equipmentId));

            // A controller presenting another local address, with no key and a shorter timeout,
            // gets CMDFAILED.
            ClientController stranger = new ClientController("10.9.8.7", "127.0.0.1", _server.Port, 500);
            Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_CMDFAILED, stranger.RequestEquipmentID(ref equipmentId));
        }

        [Fact]
        public void RegistrationIsRecordedAndRemoved()
        {
            RegistryClientController registry = new RegistryClientController("127.0.0.1", _server.Port, 2000);
            // A 16-byte serial; registering and the first unregister succeed, and a second
            // unregister fails because nothing is left to remove.
            Assert.Equal(SENDCMD_RESULT.Successful, registry.Registry(Encoding.ASCII.GetBytes("SN-0123456789ABC")));
            Assert.Equal(SENDCMD_RESULT.Successful, registry.UnRegistry());
            Assert.Equal(SENDCMD_RESULT.Failed, registry.UnRegistry());
        }

        [Fact]
        public void GinaUpdateIsReadBackInChunks()
        {
            AutoUpdateClient client = new AutoUpdateClient("127.0.0.1", _server.AutoUpdatePort, 2000);
            MemoryStream gina = new MemoryStream();
            int chunks = 0;
            while (true)
            {
                REPLY_COMMAND_GETUPDATEGINA reply = new REPLY_COMMAND_GETUPDATEGINA();
                reply.Init();
                // Each request asks for the bytes starting at the length received so far; a reply
                // with totalBufferLen 0 ends the loop.
                Assert.True(client.RequestGina((uint)gina.Length, ref reply));
                if (reply.totalBufferLen == 0)
                {
                    break;
                }
                gina.Write(reply.buffer, 0, (int)reply.totalBufferLen);
                chunks++;
            }
            Assert.Equal(File.ReadAllBytes(_server.GinaFile), gina.ToArray());
            // More than one chunk shows the offset is honoured from request to request.
            Assert.True(chunks > 1);
        }
    }
}
