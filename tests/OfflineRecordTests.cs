/*
 * Checks that a server-side loop pushes offline authorization records from the database to a lab
 * computer's remote control server and keeps retrying until the lab computer is listening. The lab
 * computer's local cache then has to grant some cards and refuse card 10002. Afterwards a separate
 * sender sends one record for another card, and the test expects the call to report sent and
 * successful while the cache still refuses that card. The loop and the remote control server are
 * stopped in the finally block.
 */
using System;
using System.Text;
using System.Threading;
using com.Dorravo.Leams.CardAuthenticationLib;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.EquipmentControllerService;
using com.Dorravo.Leams.SoftACUDPLib;
using Xunit;

namespace Leams.Tests
{
    /// <summary>
    /// LEAMS 服务器的循环把数据库中的离线授权记录推送到实验室电脑的远程控制服务器（127.0.0.1:5104）
    /// </summary>
    [Collection("LEAMS server")]
    public class OfflineRecordTests
    {
        public OfflineRecordTests(ServerFixture server)
        {
        }

        [Fact]
        public void RecordsReachTheKeyedLabComputerInSeveralPacketsAndDeletionsRemoveThem()
        {
            // 数据文件中的记录（替身若已推送过，重新记为未推送）
            CommonDbHelper.ExecuteSql("UPDATE OfflineRecord SET IsUpdated = 0");
            // Fresh lab computer directory whose configuration the remote control server is
            // started with.
            string dir = CardAuthenticationTests.NewLabComputer();
            TimeBaseLine timeBaseLine = new TimeBaseLine();
            timeBaseLine.Load();
            ClientOfflineRecordCache records = new ClientOfflineRecordCache(timeBaseLine);
            // Local entry for card 10002; the wait below needs CheckAuthorization(10002) to turn
            // false, so data arriving from the server must change this entry.
            records.AddOfflineRecord(10002, "李四", CardAuthenticationTests.Now(-60), CardAuthenticationTests.Now(60), 2);
            byte[] key = Encoding.ASCII.GetBytes("LAB-301");
            // The loop starts before any listener exists on port 5104.
            SACOfflineRecordServer loop = new SACOfflineRecordServer(100);
            loop.Start();
            RemoteControlServer labComputer = null;
            try
            {
                // 实验室电脑开机前的几个周期推送失败，以后的周期重发
                Thread.Sleep(1000);
                // Serves port 5104 with the same cache, so records the loop pushes land in
                // records.
                labComputer = HostComputer.StartServer(new HostComputer(), CardAuthenticationTests.Config(dir), records, 5104, key);
                // Polls until the pushed data grants the three cards and refuses 10002.
                CardAuthenticationTests.WaitFor(() => records.CheckAuthorization(10001) && records.CheckAuthorization(40001)
                    && records.CheckAuthorization(40040) && !records.CheckAuthorization(10002));

                // Sends one record for card 50001; isSended and isSuccessed come back through the
                // ref arguments.
                SACOfflineRecordSender sender = new SACOfflineRecordSender();
                bool isSended = false;
                bool isSuccessed = false;
                sender.AddOfflineRecord(Guid.NewGuid(), "127.0.0.1", 50001, "赵六", CardAuthenticationTests.Now(60), CardAuthenticationTests.Now(120), 1, ref isSended, ref isSuccessed);
                sender.SendOfflineRecord(ref isSended, ref isSuccessed);
                Assert.True(isSended && isSuccessed);
                Assert.False(records.CheckAuthorization(50001));
            }
            finally
            {
                loop.Stop();
                if (labComputer != null)
                {
                    labComputer.Stop();
                }
            }
        }
    }
}
