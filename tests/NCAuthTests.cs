/*
 * Tests three pieces of the card-authentication client side. The first authenticates a card end to
 * end through a second server that listens on the local address the client discovers. The second
 * saves admin and user cards to the on-disk client configuration, reads them back, and checks an
 * MD5 helper. The third checks that the log-status loop sends one datagram per update. The first
 * test adds an equipment row to the shared database and starts its own server, and every server or
 * loop started here is stopped in a finally block.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.EquipmentControllerService;
using com.Dorravo.Leams.NewCardAuthenticationLib;
using com.Dorravo.Leams.SoftACUDPLib;
using Xunit;

namespace Leams.Tests
{
    // NewCardAuthenticationLib 的 Client.Init 不带本机 IP：其 ClientController 以本机发现的 IP 为密钥，而服务器按发送方的 IP 取密钥、找设备。
    // 所以经本机的这个地址连接一个侦听在它上面的 LEAMS 服务器，并让这个地址成为光谱仪所在实验室的一台设备。
    [Collection("LEAMS server")]
    public class NCAuthTests
    {
        /// <summary>
        /// Shared fixture; this class reads only its Settings, as the base configuration for a
        /// second server.
        /// </summary>
        ServerFixture _server;

        public NCAuthTests(ServerFixture server)
        {
            _server = server;
        }

        // ClientController 发现的本机 IP
        class LocalAddress : ClientController
        {
            /// <summary>
            /// The private constructor is never called; deriving from ClientController is what
            /// gives access to its static LocalIP.
            /// </summary>
            LocalAddress() : base("", "", 0, 0) { }
            public static string IP { get { return LocalIP; } }
        }

        [Fact]
        public void ClientWithoutLocalIPAuthenticatesACardThroughTheDiscoveredAddress()
        {
            string ip = LocalAddress.IP;
            using (SqlConnection db = new SqlConnection(_server.Settings["DbConnectionString"]))
            {
                db.Open();
                // Copies the name, DHCP code and lab of the equipment row with the fixed ID under
                // a new ID and the discovered IP, so the server finds a device in that lab for
                // this address; NOT EXISTS skips the insert when a row with this IP already
                // exists, so reruns add no second row.
                SqlCommand copy = new SqlCommand("INSERT INTO Equipment (ID, Name, IP, DHCPCode, LabID) SELECT @ID, Name, @IP, DHCPCode, LabID FROM Equipment " +
                    "WHERE ID = 'e0000000-0000-0000-0000-000000000004' AND NOT EXISTS (SELECT ID FROM Equipment WHERE IP = @IP)", db);
                copy.Parameters.AddWithValue("@ID", Guid.NewGuid());
                copy.Parameters.AddWithValue("@IP", ip);
                copy.ExecuteNonQuery();
            }
            // A copy, so setting the listen address and ports here leaves the fixture's settings
            // unchanged.
            NameValueCollection settings = new NameValueCollection(_server.Settings);
            settings["AddressToListenOn"] = ip;
            settings["PortToListenOn"] = HostComputer.FreeUdpPort().ToString();
            settings["AutoUpdatePort"] = HostComputer.FreeUdpPort().ToString();
            LeamsServer server = new LeamsServer(settings);
            Assert.True(server.Start());
            try
            {
                Client client = new Client(new TimeBaseLine());
                client.Init(ip, int.Parse(settings["PortToListenOn"]), 2000, null, 0);
                USERINFO user = new USERINFO();
                PROJECTINFO last = new PROJECTINFO();
                byte useTwoReadCard = 9;

                // 王五是实验室的管理员
                Assert.Equal(SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL, client.RequestAuthentication(20001, ref user, ref last, ref useTwoReadCard));
                Assert.Equal("王五", user.userName);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ConfigKeepsAdminCardsWithMarkupAndCopiesTheUserCards()
        {
            // The second ClientConfig on the same path can only see the admin card if
            // AppendAdminUserCard wrote it to the file.
            string file = Path.GetTempFileName();
            ClientConfig config = new ClientConfig(file);
            // Layout built here: four bytes for the card number, overwritten just below, then the
            // user name and the password, each NUL-terminated; the name holds an ampersand and
            // angle brackets and the password both quote marks, so the file format must carry such
            // characters unchanged.
            byte[] admins = Encoding.UTF8.GetBytes("\0\0\0\0R&D <lab>\0a\"b'c\0");
            Array.Copy(BitConverter.GetBytes(20002u), admins, 4);
            Assert.True(config.AppendAdminUserCard(0, 1, admins));
            ClientConfig reread = new ClientConfig(file);
            Assert.True(reread.Load());
            Assert.Equal("R&D <lab>", reread.AdminUserCards.cards[0].userName);
            Assert.Equal("a\"b'c", reread.AdminUserCards.cards[0].password);

            UserCards users = new UserCards();
            users.Add(10001, "张三");
            Assert.True(config.SetUserCrads(users));
            // The source list is cleared before reading back, so the assertion passes only if
            // SetUserCrads kept its own copy of the entries.
            users.Clear();
            UserCards listed = new UserCards();
            Assert.True(config.GetUserCrads(listed));
            Assert.Equal("张三", listed.UserCardList[10001]);

            // 正在运行的程序文件也能算出MD5
            string exe = Process.GetCurrentProcess().MainModule.FileName;
            // Reference value: the MD5 of the whole file as hex, dashes removed and lower-cased.
            Assert.Equal(BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(exe))).Replace("-", "").ToLower(),
                FileMd5.GetMD5HashFromFile(exe));
        }

        [Fact]
        public void LogStatusIsSentOncePerUpdate()
        {
            // A plain UDP socket on a loopback ephemeral port stands where the server would
            // receive log-status datagrams.
            using (Socket leams = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                leams.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                ClientConfig config = new ClientConfig(Path.GetTempFileName());
                config.ServerIP = com.Dorravo.Leams.UDPFrameworkLib.SocketAddr.IPToLong("127.0.0.1");
                config.ServerPort = ((IPEndPoint)leams.LocalEndPoint).Port;
                // Nothing ever answers on this socket, so a small WaitAnswerTimeout keeps each
                // send short.
                config.WaitAnswerTimeout = 50;
                CheckLogStatusServer check = new CheckLogStatusServer(config, new HostComputer());
                check.Start();
                try
                {
                    // Calls Update until a datagram is waiting; Poll takes microseconds, so each
                    // check waits up to 0.2 s.
                    CardAuthenticationTests.WaitFor(() =>
                    {
                        check.Update();
                        return leams.Poll(200000, SelectMode.SelectRead);
                    });
                    // Pauses, then drains everything received so far, so only datagrams sent after
                    // the last Update could still arrive.
                    Thread.Sleep(300);
                    byte[] buffer = new byte[2048];
                    while (leams.Available > 0)
                    {
                        leams.Receive(buffer);
                    }
                    // No datagram within one second shows the loop sends nothing more without
                    // another Update.
                    Assert.False(leams.Poll(1000000, SelectMode.SelectRead));
                }
                finally
                {
                    check.Stop();
                }
            }
        }
    }
}
