/*
 * xUnit tests of ProcedureDao's stored-procedure calls and of Accessor<T> queries against the
 * database named by LEAMS_DB_CONNECTION. Read-only tests compare results with the loaded data.
 * Writing tests use a new Guid as the operation ID, call a procedure and then read the rows back
 * by that Guid with Read<T>. This keeps repeated runs from seeing each other's rows. Row classes
 * map result columns through Field attributes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.DB.Dao;
using com.Dorravo.Leams.DB.Db;
using com.Dorravo.Leams.Util;
using Xunit;

namespace Leams.Tests
{
    // 存储过程层对 SQL Server 替身（stubs/SqlServer，装入 stubs/SqlServer/data.sql）的调用；
    // 连接字符串来自环境变量 LEAMS_DB_CONNECTION（.ci/run 设置）
    // 与 LEAMS 服务器的测试同一集合：它们也设置 CommonDbHelper.DbConnectionString
    [Collection("LEAMS server")]
    public class DbTests
    {
        /// <summary>
        /// IDs of rows that the tests expect to find in the loaded data.
        /// </summary>
        static readonly Guid Lab = new Guid("b0000000-0000-0000-0000-000000000001");
        static readonly Guid Microscope = new Guid("e0000000-0000-0000-0000-000000000001");
        static readonly Guid Centrifuge = new Guid("e0000000-0000-0000-0000-000000000002");
        static readonly Guid ZhangSan = new Guid("c0000000-0000-0000-0000-000000000001");
        static readonly Guid WangWu = new Guid("c0000000-0000-0000-0000-000000000003");

        /// <summary>
        /// Maps columns by name, position, SQL type and size. The TargetID alias lets both the
        /// PowerRecord query and the LabPowerRecord query fill this class.
        /// </summary>
        public class PowerRow
        {
            [Field(FieldAttributeType.COLUMN, 1, "TargetID", SqlDbType.UniqueIdentifier, 16)]
            public Guid TargetId { get; set; }
            [Field(FieldAttributeType.COLUMN, 2, "UserID", SqlDbType.UniqueIdentifier, 16)]
            public Guid UserId { get; set; }
            [Field(FieldAttributeType.COLUMN, 3, "PowerStatus", SqlDbType.Int, 4)]
            public int PowerStatus { get; set; }
            [Field(FieldAttributeType.COLUMN, 4, "OpenID", SqlDbType.Int, 4)]
            public int OpenId { get; set; }
            [Field(FieldAttributeType.COLUMN, 5, "IsNew", SqlDbType.Bit, 1)]
            public bool IsNew { get; set; }
        }

        public class OperationRow
        {
            [Field(FieldAttributeType.COLUMN, 1, "EquipmentID", SqlDbType.UniqueIdentifier, 16)]
            public Guid EquipmentId { get; set; }
            [Field(FieldAttributeType.COLUMN, 2, "UserID", SqlDbType.UniqueIdentifier, 16)]
            public Guid UserId { get; set; }
            [Field(FieldAttributeType.COLUMN, 3, "AppointmentID", SqlDbType.VarChar, 50)]
            public string AppointmentId { get; set; }
            [Field(FieldAttributeType.COLUMN, 4, "CloseUserID", SqlDbType.UniqueIdentifier, 16)]
            public Guid CloseUserId { get; set; }
        }

        public DbTests()
        {
            // Set for each test instance; if the variable is unset, the connection string is null.
            CommonDbHelper.DbConnectionString = Environment.GetEnvironmentVariable("LEAMS_DB_CONNECTION");
        }

        static T[] Read<T>(string sql, Guid id) where T : class, new()
        {
            return new Accessor<T>().Query(sql, new SqlParameter("@Id", id)).ToArray();
        }

        [Theory]
        [InlineData("b0000000-0000-0000-0000-000000000001", 1, new[] { 10002, 20001 })]
        [InlineData("e0000000-0000-0000-0000-000000000001", 0, new[] { 20001 })]
        [InlineData("e0000000-0000-0000-0000-000000000001", 1, new int[0])]
        public void AdminCardsAreTheAdminsOfTheObject(string id, int type, int[] cards)
        {
            // ?? makes a null result compare as an empty list, as in the third case.
            GetAdminCard[] list = ProcedureDao.spGetAdminCardList(new Guid(id), type) ?? new GetAdminCard[0];

            Assert.Equal(cards, list.Select(c => c.Card));
        }

        [Fact]
        public void AdminCardRowsCarryLabelNameAndPassword()
        {
            // Single also asserts that the microscope has exactly one admin row.
            GetAdminCard card = ProcedureDao.spGetAdminCardList(Microscope, 0).Single();

            Assert.Equal(new[] { "wangwu", "王五", "e14fcd72fc01736928c70c08a0328de5" }, new[] { card.Label, card.Name, card.Password });
        }

        [Theory]
        [InlineData("192.168.1.12", "", false, true, 10, 60, 240, 15)]
        [InlineData("192.168.1.12", "DHCP-011", true, true, 5, 30, 120, 10)]
        [InlineData("192.168.1.99", "DHCP-011", false, false, 0, 0, 0, 0)]
        [InlineData("192.168.1.13", "", false, false, 0, 0, 0, 0)]
        public void EquipmentRuleComesBackThroughOutputParameters(string ip, string dhcp, bool useDhcp, bool ok, int interval, int autoOff, int duration, int warnOff)
        {
            GetEquipmentRule rule = ProcedureDao.spGetEquipmentRule(ip, dhcp, useDhcp);

            // Comparing object arrays checks every output value in one assert and shows them all
            // when it fails.
            Assert.Equal(new object[] { ok, interval, autoOff, duration, warnOff },
                new object[] { rule.IsOK, rule.Interval, rule.AutoOff, rule.Duration, rule.WarnOff });
        }

        [Fact]
        public void PowerRecordIsSavedForTheEquipmentAndUser()
        {
            Guid open = Guid.NewGuid();

            // The expected row is the microscope and its user with PowerStatus 1, OpenID 7 and
            // IsNew true.
            Assert.True(ProcedureDao.spSavePowerRecord("192.168.1.11", "", false, 10001, "", false, true, 7, "APP-1", true, open, Guid.Empty));

            PowerRow row = Read<PowerRow>("SELECT EquipmentID AS TargetID, UserID, PowerStatus, OpenID, IsNew FROM PowerRecord WHERE OpenOperationID = @Id", open).Single();
            Assert.Equal(new object[] { Microscope, ZhangSan, 1, 7, true }, new object[] { row.TargetId, row.UserId, row.PowerStatus, row.OpenId, row.IsNew });
        }

        [Theory]
        [InlineData("192.168.1.99", "", false, 10001u, "", false, false)]
        [InlineData("192.168.1.11", "", false, 99999u, "", false, false)]
        [InlineData("", "DHCP-012", true, 0u, "A10002", true, true)]
        [InlineData("192.168.1.12", "", false, 0u, "A10002", false, false)]
        public void PowerRecordNeedsAKnownEquipmentAndCard(string ip, string dhcp, bool useDhcp, uint card, string cardNo, bool useCardNo, bool ok)
        {
            Guid open = Guid.NewGuid();

            Assert.Equal(ok, ProcedureDao.spSavePowerRecord(ip, dhcp, useDhcp, card, cardNo, useCardNo, false, 1, "", false, open, open));

            // On failure no row is written for the new operation ID, so a count of 0 also shows
            // nothing partial was stored.
            Assert.Equal(ok ? 1 : 0, Read<PowerRow>("SELECT EquipmentID AS TargetID, UserID, PowerStatus, OpenID, IsNew FROM PowerRecord WHERE OpenOperationID = @Id", open).Length);
        }

        [Fact]
        public void LabPowerRecordIsSavedForTheLabByItsOwnAddress()
        {
            Guid open = Guid.NewGuid();

            // The lab's own address succeeds. The microscope's address, .11, does not match a lab
            // and returns false.
            Assert.True(ProcedureDao.spSaveLabPowerRecord("192.168.1.10", "", false, 20001, "", false, false, 3, "", false, open, open));
            Assert.False(ProcedureDao.spSaveLabPowerRecord("192.168.1.11", "", false, 20001, "", false, false, 3, "", false, Guid.NewGuid(), Guid.Empty));

            PowerRow row = Read<PowerRow>("SELECT LabID AS TargetID, UserID, PowerStatus, OpenID, IsNew FROM LabPowerRecord WHERE OpenOperationID = @Id", open).Single();
            Assert.Equal(new object[] { Lab, WangWu, 0, 3, false }, new object[] { row.TargetId, row.UserId, row.PowerStatus, row.OpenId, row.IsNew });
        }

        [Fact]
        public void SoftOpenRecordIsSavedOnceForAKnownEquipmentAndUser()
        {
            Guid operation = Guid.NewGuid();

            // The first save succeeds. Repeating the same operation ID returns false, and so does
            // an unknown user ID.
            Assert.True(ProcedureDao.SaveSoftOpenRecode(operation, Centrifuge, ZhangSan, "APP-2"));
            Assert.False(ProcedureDao.SaveSoftOpenRecode(operation, Centrifuge, ZhangSan, "APP-2"));
            Assert.False(ProcedureDao.SaveSoftOpenRecode(Guid.NewGuid(), Centrifuge, Guid.NewGuid(), "APP-2"));

            OperationRow row = Read<OperationRow>("SELECT EquipmentID, UserID, AppointmentID, CloseUserID FROM OperationRecord WHERE ID = @Id", operation).Single();
            Assert.Equal(new object[] { Centrifuge, ZhangSan, "APP-2" }, new object[] { row.EquipmentId, row.UserId, row.AppointmentId });
        }

        [Fact]
        public void NMPOpenedOperationIsClosedByTheRemoteClose()
        {
            Guid operation = Guid.NewGuid();

            // The return values are not checked; the row read back shows the open and the close by
            // the second user.
            ProcedureDao.spSaveNMPOpenOperationRecord(Guid.NewGuid(), Microscope, ZhangSan, operation, "APP-3");
            ProcedureDao.spSaveNMPRemoteCloseOperationRecord(Microscope, WangWu);

            OperationRow row = Read<OperationRow>("SELECT EquipmentID, UserID, AppointmentID, CloseUserID FROM OperationRecord WHERE ID = @Id", operation).Single();
            Assert.Equal(new object[] { Microscope, ZhangSan, "APP-3", WangWu }, new object[] { row.EquipmentId, row.UserId, row.AppointmentId, row.CloseUserId });
        }

        [Fact]
        public void DatabaseErrorBecomesExceptionEx()
        {
            // An unknown procedure surfaces as ExceptionEx, which carries the throwing method's
            // name and the database's error text.
            ExceptionEx ex = Assert.Throws<ExceptionEx>(() => new Accessor<GetAdminCard>().ExecuteProcedure("spNoSuchProcedure"));

            Assert.Equal("CommonDbHelper.ExecuteProcedure<T>", ex.GetWhere());
            Assert.Contains("Could not find stored procedure 'spNoSuchProcedure'.", ex.GetMessage());
        }
    }
}
