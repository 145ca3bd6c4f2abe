-- LEAMS 的示例数据（开发与测试用）。GUID 用小写。
INSERT INTO Lab (ID, Name, IP, DHCPCode) VALUES
    ('b0000000-0000-0000-0000-000000000001', '化学实验室 101', '192.168.1.10', 'DHCP-010');

INSERT INTO Equipment (ID, Name, IP, DHCPCode, LabID) VALUES
    ('e0000000-0000-0000-0000-000000000001', '显微镜', '192.168.1.11', 'DHCP-011', 'b0000000-0000-0000-0000-000000000001'),
    ('e0000000-0000-0000-0000-000000000002', '离心机', '192.168.1.12', 'DHCP-012', 'b0000000-0000-0000-0000-000000000001'),
    ('e0000000-0000-0000-0000-000000000003', '天平', '192.168.1.13', 'DHCP-013', 'b0000000-0000-0000-0000-000000000001');

-- 天平没有规则
INSERT INTO EquipmentRule (EquipmentID, Interval, AutoOff, Duration, WarnOff) VALUES
    ('e0000000-0000-0000-0000-000000000001', 5, 30, 120, 10),
    ('e0000000-0000-0000-0000-000000000002', 10, 60, 240, 15);

-- 密码是 MD5('123456')
INSERT INTO Users (ID, Card, CardNo, Label, Name, Password) VALUES
    ('c0000000-0000-0000-0000-000000000001', 10001, 'A10001', 'zhangsan', '张三', 'e10adc3949ba59abbe56e057f20f883e'),
    ('c0000000-0000-0000-0000-000000000002', 10002, 'A10002', 'lisi', '李四', 'e10adc3949ba59abbe56e057f20f883e'),
    ('c0000000-0000-0000-0000-000000000003', 20001, 'B20001', 'wangwu', '王五', 'e10adc3949ba59abbe56e057f20f883e');

-- 王五管理显微镜；王五与李四管理实验室
INSERT INTO AdminCard (UserID, ObjectID, Type) VALUES
    ('c0000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000001', 0),
    ('c0000000-0000-0000-0000-000000000003', 'b0000000-0000-0000-0000-000000000001', 1),
    ('c0000000-0000-0000-0000-000000000002', 'b0000000-0000-0000-0000-000000000001', 1);

-- 本机（127.0.0.1）上的实验室电脑：光谱仪
INSERT INTO Equipment (ID, Name, IP, DHCPCode, LabID) VALUES
    ('e0000000-0000-0000-0000-000000000004', '光谱仪', '127.0.0.1', 'DHCP-014', 'b0000000-0000-0000-0000-000000000001');

-- 张三有光谱仪的授权；李四现在有预约，王五接着预约；王五管理光谱仪
INSERT INTO EquipmentAuthorization (EquipmentID, UserID) VALUES
    ('e0000000-0000-0000-0000-000000000004', 'c0000000-0000-0000-0000-000000000001');

INSERT INTO Appointment (ID, EquipmentID, UserID, BeginTime, EndTime) VALUES
    ('AP-0001', 'e0000000-0000-0000-0000-000000000004', 'c0000000-0000-0000-0000-000000000002',
        datetime('now', 'localtime', '-1 hours'), datetime('now', 'localtime', '+2 hours')),
    ('AP-0002', 'e0000000-0000-0000-0000-000000000004', 'c0000000-0000-0000-0000-000000000003',
        datetime('now', 'localtime', '+2 hours'), datetime('now', 'localtime', '+3 hours'));

INSERT INTO AdminCard (UserID, ObjectID, Type) VALUES
    ('c0000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000004', 0);

-- 光谱仪的离线授权记录：张三（FlagID 1）；李四的（FlagID 2）已撤销，要从电脑控制器删除；
-- 另有 40 位用户（卡号 40001 起）的，一个数据包放不下
INSERT INTO OfflineRecord (ID, EquipmentID, UserID, StartDate, EndDate, FlagID, IsDeleted) VALUES
    ('f0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000004', 'c0000000-0000-0000-0000-000000000001',
        datetime('now', 'localtime', '-1 hours'), datetime('now', 'localtime', '+8 hours'), 1, 0),
    ('f0000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000004', 'c0000000-0000-0000-0000-000000000002',
        datetime('now', 'localtime', '-1 hours'), datetime('now', 'localtime', '+8 hours'), 2, 1);

WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 40)
INSERT INTO Users (ID, Card, CardNo, Label, Name, Password)
SELECT printf('d0000000-0000-0000-0000-%012d', i), 40000 + i, 'D' || (40000 + i), 'user' || i, '用户' || i, '' FROM n;

INSERT INTO OfflineRecord (ID, EquipmentID, UserID, StartDate, EndDate, FlagID)
SELECT printf('f1000000-0000-0000-0000-%012d', Card - 40000), 'e0000000-0000-0000-0000-000000000004', ID,
    datetime('now', 'localtime', '-1 hours'), datetime('now', 'localtime', '+8 hours'), 1
FROM Users WHERE Card > 40000;
