/*
 * Tests the UDP remote-control protocol between RemoteControllerClient and RemoteControlServer, as
 * well as the Datagram and EncryptLayer packet layers beneath it. HostComputer plays every role
 * the server needs (computer, card store, offline-record store and message sink) and records what
 * the server calls on it, so tests can compare that with what the client sent. Its static helpers
 * pick a free UDP port and start a loopback server with an optional key. The tests cover a plain
 * round trip, key matching, two concurrent senders, packet framing checks, and encrypted versus
 * plain packets.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using Xunit;

namespace Leams.Tests
{
    /// <summary>
    /// 测试扮演登录宿主：远程控制服务器的电脑和存储
    /// </summary>
    class HostComputer : IRemoteControlComputer, IRemoteControlServerStore, IRemoteControlOfflineRecordStore,
        com.Dorravo.Leams.CardAuthenticationLib.IMessageOut
    {
        /// <summary>
        /// MessageOut locks this list, so callers on different threads can add to it at the same
        /// time; readers should take the same lock.
        /// </summary>
        public System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
        public int Logoffs;
        public LOGONINFO Opened;
        public PROJECTINFO OpenedProject;
        public bool IsShutdown;
        public CARDREGISTRY Cards;

        /// <summary>
        /// Keeps the last logon and project so tests can compare them with what the client sent.
        /// </summary>
        public bool RemoteOpen(LOGONINFO loginfo, PROJECTINFO projectInfo) { Opened = loginfo; OpenedProject = projectInfo; return true; }
        public bool RemoteShutdown() { IsShutdown = true; return true; }
        public LogStatus GetLogStatus() { return LogStatus.LOGGEDON; }
        /// <summary>
        /// Fixed address that the client should read back through GetIPAddress.
        /// </summary>
        public long GetIPAddress() { return SocketAddr.IPToLong("192.168.3.7"); }
        public bool RemoteLogoff() { Logoffs++; return true; }
        public void MessageOut(string msg) { lock (Messages) { Messages.Add(msg); } }
        public bool CardRegistry(CARDREGISTRY cards) { Cards = cards; return true; }
        /// <summary>
        /// Copies the registry stored by CardRegistry into the caller's structure through Init.
        /// </summary>
        public bool GetCardReg(ref CARDREGISTRY cards) { cards.Init(Cards); return true; }
        /// <summary>
        /// These store operations succeed without keeping data; ClearOfflineRecord alone returns
        /// false, which the round-trip test expects to see at the client.
        /// </summary>
        public bool AppendAdminUserCard(ushort nextAdminUserCardNo, ushort totalAdminUserCards, byte[] buffer) { return true; }
        public bool SetOfflineRecord(int num, byte[] pBuffer, int len) { return true; }
        public bool SetOfflineRecordEx(int num, byte[] pBuffer, int len) { return true; }
        public bool DelOfflineRecord(int num, byte[] pBuffer, int len) { return true; }
        public bool ClearOfflineRecord() { return false; }

        /// <summary>
        /// Binds a loopback UDP socket to port 0 so the OS chooses a free port, reads that number,
        /// and closes the socket on leaving the using block.
        /// </summary>
        public static int FreeUdpPort()
        {
            using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)s.LocalEndPoint).Port;
            }
        }

        /// <summary>
        /// Passes the one host object as computer, store and offline-record store.
        /// </summary>
        public static RemoteControlServer StartServer(HostComputer host, int port, byte[] key)
        {
            return StartServer(host, host, host, port, key);
        }

        public static RemoteControlServer StartServer(IRemoteControlComputer host, IRemoteControlServerStore store,
            IRemoteControlOfflineRecordStore offlineStore, int port, byte[] key)
        {
            ThreadPoolConfig pool = new ThreadPoolConfig();
            pool.Init();
            pool.PoolMaintPeriod = 200;
            UDPServerConfig config = new UDPServerConfig();
            config.Init();
            // Listens on loopback only, so clients must send to 127.0.0.1.
            config.AddressToListenOn = SocketAddr.IPToLong("127.0.0.1");
            config.PortToListenOn = port;
            // A null key is passed with length 0; the round-trip test expects such a server to
            // answer a client that has no key.
            RemoteControlServer server = new RemoteControlServer(host, store, offlineStore, pool, config, key, key == null ? 0 : key.Length);
            // Already started on return, so callers only need Stop, which the tests call in
            // finally.
            server.Start();
            return server;
        }
    }

    public class ProtocolTests
    {
        [Fact]
        public void RemoteControllerClientRoundTripsThroughRemoteControlServer()
        {
            HostComputer host = new HostComputer();
            int port = HostComputer.FreeUdpPort();
            RemoteControlServer server = HostComputer.StartServer(host, port, null);
            try
            {
                // No key is set, matching the unkeyed server.
                RemoteControllerClient client = new RemoteControllerClient("127.0.0.1", port, 2000);
                Assert.Equal((int)LogStatus.LOGGEDON, client.GetLogStatus());
                Assert.Equal("192.168.3.7", SocketAddr.ToString(client.GetIPAddress()));

                LOGONINFO logon = new LOGONINFO();
                logon.Init();
                logon.userInfo.card = 12345678;
                logon.userInfo.userName = "张三";
                logon.operationID = Guid.NewGuid();
                // The appointment ID is sent alongside the logon and reaches the host as
                // projectInfo.appointmentId.
                Assert.True(client.Open(logon, "A-1001"));
                Assert.Equal(logon.operationID, host.Opened.operationID);
                Assert.Equal("张三", host.Opened.userInfo.userName);
                Assert.Equal("A-1001", host.OpenedProject.appointmentId);

                CARDREGISTRY cards = new CARDREGISTRY();
                cards.Init();
                // Distinct values in the first and last of the ten slots show the whole array
                // comes back in order.
                cards.cards[0] = 11;
                cards.cards[9] = 99;
                Assert.True(client.CardRegistry(cards));
                CARDREGISTRY read = new CARDREGISTRY();
                Assert.True(client.GetCardReg(ref read));
                Assert.Equal(cards.cards, read.cards);

                Assert.True(client.Shutdown());
                Assert.True(host.IsShutdown);
                // The host returns false for this call, so the client must pass false through
                // rather than report success.
                Assert.False(client.ClearOfflineRecord());
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void KeyedRemoteControlServerAnswersOnlyItsOwnUniqueCode()
        {
            HostComputer host = new HostComputer();
            int port = HostComputer.FreeUdpPort();
            byte[] key = Encoding.ASCII.GetBytes("LAB-301");
            RemoteControlServer server = HostComputer.StartServer(host, port, key);
            try
            {
                RemoteControllerClient client = new RemoteControllerClient("127.0.0.1", port, 1000);
                // The client key equals the server's, so this request is answered.
                client.SetKey(key, key.Length);
                Assert.True(client.Shutdown());

                RemoteControllerClient other = new RemoteControllerClient("127.0.0.1", port, 1000);
                byte[] otherKey = Encoding.ASCII.GetBytes("LAB-302");
                other.SetKey(otherKey, otherKey.Length);
                // A client keyed with a different code gets 255 instead of the LOGGEDON value.
                Assert.Equal(255, other.GetLogStatus());

                // 清除密钥后可以再设
                other.SetKey(null, 0);
                other.SetKey(key, key.Length);
                Assert.Equal((int)LogStatus.LOGGEDON, other.GetLogStatus());
            }
            finally
            {
                server.Stop();
            }
        }

        // 开机在宿主里等着时，另一台电脑的请求由池中另一个线程处理；两个应答各回到自己的发送方
        class SlowOpenComputer : HostComputer, IRemoteControlComputer
        {
            /// <summary>
            /// Set once a server thread has entered RemoteOpen, so the test knows one pool thread
            /// is busy.
            /// </summary>
            public ManualResetEvent Opening = new ManualResetEvent(false);
            public ManualResetEvent Release = new ManualResetEvent(false);
            /// <summary>
            /// The new method hides HostComputer.RemoteOpen, and listing IRemoteControlComputer
            /// again on the class maps the interface to it, so the server calls this version. It
            /// blocks for up to 3000 ms until Release is set and returns whether it was set.
            /// </summary>
            public new bool RemoteOpen(LOGONINFO loginfo, PROJECTINFO projectInfo) { Opening.Set(); return Release.WaitOne(3000); }
        }

        [Fact]
        public async Task RequestsFromTwoSendersAtOnceAreEachAnsweredToTheirSender()
        {
            SlowOpenComputer host = new SlowOpenComputer();
            int port = HostComputer.FreeUdpPort();
            RemoteControlServer server = HostComputer.StartServer(host, host, host, port, null);
            try
            {
                LOGONINFO logon = new LOGONINFO();
                logon.Init();
                // Open runs on a pool thread so the test can go on while the host holds this
                // request.
                Task<bool> open = Task.Run(() => new RemoteControllerClient("127.0.0.1", port, 4000).Open(logon, "A-1001"));
                // Makes sure the first request is blocked inside the host before the second one is
                // sent.
                Assert.True(host.Opening.WaitOne(3000));
                // This is answered while the first request is still blocked, so the server handled
                // it on another thread and replied to this client's own endpoint.
                Assert.Equal((int)LogStatus.LOGGEDON, new RemoteControllerClient("127.0.0.1", port, 2000).GetLogStatus());
                // Lets the first request finish; awaiting open then checks that its reply also
                // arrived.
                host.Release.Set();
                Assert.True(await open);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void DatagramRefusesShortOrForeignPacketsAndUnpacksInPlace()
        {
            byte[] data = Encoding.ASCII.GetBytes("\u0003card");
            byte[] packet = new byte[64];
            // Returns the number of bytes written to packet.
            int len = Datagram.Pack(data, data.Length, packet, packet.Length);

            // A packet one byte short is refused with 0.
            Assert.Equal(0, Datagram.UnPack(packet, len - 1, new byte[64]));
            byte[] foreign = (byte[])packet.Clone();
            // Changing one bit in byte 6 is enough for UnPack to refuse the packet.
            foreign[6] ^= 0x40;
            Assert.Equal(0, Datagram.UnPack(foreign, len, new byte[64]));
            // An output buffer only as large as the payload cannot hold the packed form, so Pack
            // returns 0.
            Assert.Equal(0, Datagram.Pack(data, data.Length, new byte[data.Length], data.Length));

            // Using the packet as its own output buffer must still leave the payload at the start.
            Assert.Equal(data.Length, Datagram.UnPack(packet, len, packet));
            Assert.Equal("\u0003card", Encoding.ASCII.GetString(packet, 0, data.Length));
        }

        [Fact]
        public void EncryptLayerUnpacksOnlyWithTheSameKeyButAcceptsPlainPackets()
        {
            // Two 16-byte keys that differ in one character.
            byte[] keyA = Encoding.ASCII.GetBytes("127.0.0.11111111");
            byte[] keyB = Encoding.ASCII.GetBytes("127.0.0.21111111");
            byte[] data = Encoding.ASCII.GetBytes("\x03 authentication of card 42");
            byte[] datagram = new byte[128];
            int datagramLen = Datagram.Pack(data, data.Length, datagram, datagram.Length);

            byte[] encrypted = new byte[128];
            // The datagram is packed first and then wrapped by EncryptLayer; UnPackBoth removes
            // the two layers in the opposite order.
            int encryptedLen = EncryptLayer.Pack(keyA, 16, datagram, datagramLen, encrypted, encrypted.Length);
            byte[] plain = new byte[128];
            // A null key with length 0 produces a plain wrapper.
            int plainLen = EncryptLayer.Pack(null, 0, datagram, datagramLen, plain, plain.Length);

            Assert.Equal(data.Length, UnPackBoth(keyA, encrypted, encryptedLen));
            // A wrong key or no key yields zero or a negative number rather than the payload.
            Assert.True(UnPackBoth(keyB, encrypted, encryptedLen) <= 0);
            Assert.True(UnPackBoth(null, encrypted, encryptedLen) <= 0);
            // A plain packet unpacks under any key.
            Assert.Equal(data.Length, UnPackBoth(keyB, plain, plainLen));
        }

        /// <summary>
        /// Removes the encryption layer into a scratch buffer, with key length 16 or 0, then
        /// removes the datagram layer in place; a result of zero or less from the first step is
        /// returned unchanged.
        /// </summary>
        static int UnPackBoth(byte[] key, byte[] packet, int len)
        {
            byte[] buffer = new byte[len];
            int n = EncryptLayer.UnPack(key, key == null ? 0 : 16, packet, len, buffer);
            return n <= 0 ? n : Datagram.UnPack(buffer, n, buffer);
        }
    }
}
