using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.EquipmentControllerService;
using com.Dorravo.Leams.NewCardAuthenticationLib;
using com.Dorravo.Leams.SoftACUDPLib;
using Xunit;

namespace Leams.Tests
{
    // 004 的 Client.Init 不带本机 IP：其 ClientController 以本机发现的 IP 为密钥，而服务器按发送方的 IP 取密钥、找设备。
    // 所以经本机的这个地址连接一个侦听在它上面的 LEAMS 服务器，并让这个地址成为光谱仪所在实验室的一台设备。
    [Collection("LEAMS server")]
    public class NCAuthTests
    {
        ServerFixture _server;

        public NCAuthTests(ServerFixture server)
        {
            _server = server;
        }

        // ClientController 发现的本机 IP
        class LocalAddress : ClientController
        {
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
                SqlCommand copy = new SqlCommand("INSERT INTO Equipment (ID, Name, IP, DHCPCode, LabID) SELECT @ID, Name, @IP, DHCPCode, LabID FROM Equipment " +
                    "WHERE ID = 'e0000000-0000-0000-0000-000000000004' AND NOT EXISTS (SELECT ID FROM Equipment WHERE IP = @IP)", db);
                copy.Parameters.AddWithValue("@ID", Guid.NewGuid());
                copy.Parameters.AddWithValue("@IP", ip);
                copy.ExecuteNonQuery();
            }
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
    }
}
