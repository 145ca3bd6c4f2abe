-- LEAMS 的存储过程，写成 SQLite SQL。
-- 约定：
--   * 每个存储过程以一行 "PROCEDURE 名称" 开始，到下一个这样的行为止；语句以 ';' 结束。
--   * 调用者的参数按名绑定：@IP、@Card ...（输出参数也按调用者送来的值绑定）。
--   * 列名全以 '@' 开头的 SELECT 不返回行，而是把第一行赋给这些参数（没有行时不变）；
--     其后的语句读到的是新值。输出参数在最后以其最终的值返回给调用者。
--     不是参数的 '@' 名称就是局部变量。
--   * 其他 SELECT 的行作为结果集返回。
--   * GUID 是小写文本，bit 是 0/1，日期时间是 'YYYY-MM-DD HH:MM:SS' 文本。

-- 对象（@Type 0 设备、1 实验室）@Id 的特权卡：管理员的卡号、登录名、密码、姓名
PROCEDURE spGetAdminCardList
SELECT u.Card, u.Label, u.Password, u.Name
FROM AdminCard a JOIN Users u ON u.ID = a.UserID
WHERE a.ObjectID = @Id AND a.Type = @Type
ORDER BY u.Card;

-- 按 IP（@UseDHCPCode 时按 DHCP 码）找到设备，输出其使用规则；没有设备或规则时 @IsOK = 0
PROCEDURE spGetEquipmentRule
SELECT 0 AS "@IsOK";
SELECT 1 AS "@IsOK", r.Interval AS "@Interval", r.AutoOff AS "@AutoOff", r.Duration AS "@Duration", r.WarnOff AS "@WarnOff"
FROM Equipment e JOIN EquipmentRule r ON r.EquipmentID = e.ID
WHERE CASE WHEN @UseDHCPCode THEN e.DHCPCode = @DHCPCode ELSE e.IP = @IP END;

-- 记录设备电源的开(@PowerStatus 1)/关(0)：设备按 IP（或 DHCP 码），用户按卡号（@UseCardNo 时按文本卡号）；
-- 设备或用户不明时不记录，@IsOk = 0
PROCEDURE spSavePowerRecord
INSERT INTO PowerRecord (EquipmentID, UserID, PowerStatus, OpenID, AppointmentID, IsNew, OpenOperationID, CloseOperationID, RecordTime)
SELECT e.ID, u.ID, @PowerStatus, @OpenId, @AppointmentId, @IsNew, @OpenOperationId, @CloseOperationId, datetime('now', 'localtime')
FROM Equipment e, Users u
WHERE CASE WHEN @UseDHCPCode THEN e.DHCPCode = @DHCPCode ELSE e.IP = @IP END
  AND CASE WHEN @UseCardNo THEN u.CardNo = @CardNo ELSE u.Card = @Card END;
SELECT changes() > 0 AS "@IsOk";

-- 同上，记录实验室电源：实验室按其 IP（或 DHCP 码）
PROCEDURE spSaveLabPowerRecord
INSERT INTO LabPowerRecord (LabID, UserID, PowerStatus, OpenID, AppointmentID, IsNew, OpenOperationID, CloseOperationID, RecordTime)
SELECT l.ID, u.ID, @PowerStatus, @OpenId, @AppointmentId, @IsNew, @OpenOperationId, @CloseOperationId, datetime('now', 'localtime')
FROM Lab l, Users u
WHERE CASE WHEN @UseDHCPCode THEN l.DHCPCode = @DHCPCode ELSE l.IP = @IP END
  AND CASE WHEN @UseCardNo THEN u.CardNo = @CardNo ELSE u.Card = @Card END;
SELECT changes() > 0 AS "@IsOk";

-- 网络电源管理器开启设备：新的使用记录 @NMPEquipmentOperationId（设备不明时不记录）
PROCEDURE spSaveNMPOpenOperationRecord
INSERT INTO OperationRecord (ID, EquipmentID, UserID, AppointmentID, OpenTime)
SELECT @NMPEquipmentOperationId, e.ID, @UserId, @AppointmentId, datetime('now', 'localtime')
FROM Equipment e WHERE e.ID = @NMPEquipmentId;

-- 远程关闭设备：结束该设备所有未结束的使用记录
PROCEDURE spSaveNMPRemoteCloseOperationRecord
UPDATE OperationRecord SET CloseTime = datetime('now', 'localtime'), CloseUserID = @UserId
WHERE EquipmentID = @NMPEquipmentId AND CloseTime IS NULL;

-- 实验室电脑上的开机：新的使用记录 @OperationId；设备或用户不明、或记录已有时 @IsOk = 0
PROCEDURE spSaveSoftOpenRecode
INSERT OR IGNORE INTO OperationRecord (ID, EquipmentID, UserID, AppointmentID, OpenTime)
SELECT @OperationId, e.ID, u.ID, @AppointmentId, datetime('now', 'localtime')
FROM Equipment e, Users u
WHERE e.ID = @EquipmentId AND u.ID = @UserId;
SELECT changes() > 0 AS "@IsOk";

-- 设备 ID（按 IP）
PROCEDURE spGetEquipmentIDFromIP
SELECT 0 AS "@IsOK";
SELECT ID AS "@EquipmentID", 1 AS "@IsOK" FROM Equipment WHERE IP = @IP;

-- 刷卡开机授权：@Result 1 有预约（可提前 @anticipatingMinutes 分钟）或有授权，2 是设备或其实验室的管理员，0 无权；
-- 并给出用户名、当前预约，以及该用户在此设备上最近一次使用的项目
PROCEDURE spCheckOpenAuthorizationAndGetLastProject
SELECT 0 AS "@Result", '' AS "@UserName", 0 AS "@HasProject", '' AS "@AppointmentID", NULL AS "@EquipmentID", NULL AS "@LabID", NULL AS "@UserID";
SELECT ID AS "@EquipmentID", LabID AS "@LabID" FROM Equipment WHERE IP = @IP;
SELECT ID AS "@UserID", Name AS "@UserName" FROM Users WHERE Card = @Card;
SELECT 1 AS "@Result" FROM EquipmentAuthorization WHERE EquipmentID = @EquipmentID AND UserID = @UserID;
SELECT 1 AS "@Result", ID AS "@AppointmentID" FROM Appointment
WHERE EquipmentID = @EquipmentID AND UserID = @UserID
  AND datetime(BeginTime, '-' || @anticipatingMinutes || ' minutes') <= datetime('now', 'localtime') AND datetime('now', 'localtime') < EndTime;
SELECT 2 AS "@Result" FROM AdminCard
WHERE UserID = @UserID AND ((Type = 0 AND ObjectID = @EquipmentID) OR (Type = 1 AND ObjectID = @LabID));
SELECT CASE @Result WHEN 0 THEN '没有预约或授权' ELSE '' END AS "@Remark";
SELECT 1 AS "@HasProject", ProjectID AS "@ProjectID", ProjectName AS "@ProjectName", ProjectType AS "@ProjectType"
FROM OperationRecord WHERE EquipmentID = @EquipmentID AND UserID = @UserID AND ProjectID IS NOT NULL
ORDER BY OpenTime DESC LIMIT 1;

-- 联机开机：新的使用记录 @OperationID（设备和用户按 IP、卡号）；输出用户名和开机时间
PROCEDURE spSaveProject
INSERT INTO OperationRecord (ID, EquipmentID, UserID, AppointmentID, OpenTime, ProjectID, ProjectName, ProjectType)
SELECT @OperationID, e.ID, u.ID, @AppointmentId, datetime('now', 'localtime'), @ProjectID, @ProjectName, @ProjectType
FROM Equipment e, Users u WHERE e.IP = @IP AND u.Card = @Card;
SELECT changes() > 0 AS "@IsOK";
SELECT u.Name AS "@UserName", r.OpenTime AS "@LogonTime"
FROM OperationRecord r JOIN Users u ON u.ID = r.UserID WHERE r.ID = @OperationID;

-- 脱机开机的补传：同上，开机时间由电脑控制器给出；已上传的不重复记录
PROCEDURE spSaveOfflineProject
INSERT OR IGNORE INTO OperationRecord (ID, EquipmentID, UserID, AppointmentID, OpenTime, ProjectID, ProjectName, ProjectType)
SELECT @OperationID, e.ID, u.ID, @AppointmentId, @LogonTime, @ProjectID, @ProjectName, @ProjectType
FROM Equipment e, Users u WHERE e.IP = @IP AND u.Card = @Card;
SELECT EXISTS (SELECT 1 FROM OperationRecord WHERE ID = @OperationID) AS "@IsOK";

-- 联机关机：结束使用记录 @OperationID，记下关机用户、反馈和送样
PROCEDURE spSaveFeedback
UPDATE OperationRecord SET CloseTime = datetime('now', 'localtime'), CloseUserID = (SELECT ID FROM Users WHERE Card = @Card),
    FeedbackStatus = @FeedbackStatus, FeedbackComments = @FeedbackComments, IsSample = @IsSample, SampleNum = @SampleNum
WHERE ID = @OperationID AND CloseTime IS NULL
  AND EquipmentID = (SELECT ID FROM Equipment WHERE IP = @IP);
SELECT changes() > 0 AS "@IsOK";

-- 脱机关机的补传：同上，关机时间由电脑控制器给出
PROCEDURE spSaveOfflineFeedback
UPDATE OperationRecord SET CloseTime = @LogoffTime, CloseUserID = (SELECT ID FROM Users WHERE Card = @Card),
    FeedbackStatus = @FeedbackStatus, FeedbackComments = @FeedbackComments, IsSample = @IsSample, SampleNum = @SampleNum
WHERE ID = @OperationID AND EquipmentID = (SELECT ID FROM Equipment WHERE IP = @IP);
SELECT changes() > 0 AS "@IsOK";

-- 使用记录 @OperationID 的当前预约和设备的下一个预约：@Result 0 无预约，1 无下一个预约，2 有下一个预约
PROCEDURE spGetCurrentAndNextAppointmentInfo
SELECT 0 AS "@Result", NULL AS "@EquipmentID";
SELECT 1 AS "@Result", a.EquipmentID AS "@EquipmentID", a.BeginTime AS "@CurrentAppointmentBeginTime", a.EndTime AS "@CurrentAppointmentEndTime"
FROM OperationRecord r JOIN Appointment a ON a.ID = r.AppointmentID WHERE r.ID = @OperationID;
SELECT 2 AS "@Result", u.Name AS "@NextAppointmentUserName", a.BeginTime AS "@NextAppointmentBeginTime", a.EndTime AS "@NextAppointmentEndTime"
FROM Appointment a JOIN Users u ON u.ID = a.UserID
WHERE @Result = 1 AND a.EquipmentID = @EquipmentID AND a.BeginTime >= @CurrentAppointmentEndTime
ORDER BY a.BeginTime LIMIT 1;

-- 下一个有未推送离线授权记录的设备控制器：@Result 0 没有
PROCEDURE spGetNextNeedUpdateOfflineRecordEquipmentController
SELECT 0 AS "@Result";
SELECT 1 AS "@Result", e.ID AS "@ControllerID", e.ControllerType AS "@ControllerType", e.IP AS "@IP", e.Name AS "@Name"
FROM Equipment e WHERE EXISTS (SELECT 1 FROM OfflineRecord r WHERE r.EquipmentID = e.ID AND r.IsUpdated = 0)
ORDER BY e.IP LIMIT 1;

-- 控制器（按 IP 和类型）未推送的离线授权记录，取出即记为已推送
PROCEDURE spGetUnupdatedOfflineRecordByIp
SELECT r.ID, r.EquipmentID, r.UserID, e.IP, u.Card, u.Name AS UserName, r.StartDate, r.EndDate, r.FlagID, e.ControllerType,
    (SELECT COUNT(*) FROM OfflineRecord o WHERE o.EquipmentID = r.EquipmentID AND o.UserID = r.UserID AND o.IsDeleted = 0) AS OfflineRecordNum
FROM OfflineRecord r JOIN Equipment e ON e.ID = r.EquipmentID JOIN Users u ON u.ID = r.UserID
WHERE e.IP = @IP AND e.ControllerType = @ControllerType AND r.IsUpdated = 0 AND r.IsDeleted = 0
ORDER BY u.Card;
UPDATE OfflineRecord SET IsUpdated = 1
WHERE IsUpdated = 0 AND IsDeleted = 0 AND EquipmentID IN (SELECT ID FROM Equipment WHERE IP = @IP AND ControllerType = @ControllerType);

-- 控制器未推送的删除，取出即记为已推送
PROCEDURE spGetUnupdatedDeleteOfflineRecordByIp
SELECT r.ID, r.EquipmentID, r.UserID, e.IP, u.Card, r.FlagID, e.ControllerType
FROM OfflineRecord r JOIN Equipment e ON e.ID = r.EquipmentID JOIN Users u ON u.ID = r.UserID
WHERE e.IP = @IP AND e.ControllerType = @ControllerType AND r.IsUpdated = 0 AND r.IsDeleted = 1
ORDER BY u.Card;
UPDATE OfflineRecord SET IsUpdated = 1
WHERE IsUpdated = 0 AND IsDeleted = 1 AND EquipmentID IN (SELECT ID FROM Equipment WHERE IP = @IP AND ControllerType = @ControllerType);

-- 控制器（按 IP 和类型）推送失败：其离线授权记录（含删除）记为未推送，下个周期重发；@Result 1 有此设备，0 没有
PROCEDURE spSetNeedUpdateOfflineRecordControllerByIp
UPDATE OfflineRecord SET IsUpdated = 0
WHERE EquipmentID IN (SELECT ID FROM Equipment WHERE IP = @IP AND ControllerType = @ControllerType);
SELECT 0 AS "@Result", NULL AS "@ControllerId";
SELECT 1 AS "@Result", ID AS "@ControllerId" FROM Equipment WHERE IP = @IP AND ControllerType = @ControllerType;
