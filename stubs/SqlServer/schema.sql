-- LEAMS 数据库的表（SQLite 语法）。列的声明类型决定返回给 SqlClient 的类型：
-- INT -> int, BIT -> bit, UNIQUEIDENTIFIER -> uniqueidentifier（小写文本存放）, DATETIME -> datetime, 其余 -> nvarchar

-- 实验室（房间），其电源控制器有 IP
CREATE TABLE Lab (
    ID UNIQUEIDENTIFIER PRIMARY KEY,
    Name NVARCHAR(100),
    IP VARCHAR(20),
    DHCPCode VARCHAR(20)
);

-- 设备，其实验室电脑（或电源控制器）有 IP
CREATE TABLE Equipment (
    ID UNIQUEIDENTIFIER PRIMARY KEY,
    Name NVARCHAR(100),
    IP VARCHAR(20),
    DHCPCode VARCHAR(20),
    LabID UNIQUEIDENTIFIER REFERENCES Lab(ID),
    ControllerType INT DEFAULT 1
);

-- 设备的使用规则（分钟）
CREATE TABLE EquipmentRule (
    EquipmentID UNIQUEIDENTIFIER PRIMARY KEY REFERENCES Equipment(ID),
    Interval INT,
    AutoOff INT,
    Duration INT,
    WarnOff INT
);

-- 用户：卡号（数字与文本两种）、登录名、姓名、密码（MD5）
CREATE TABLE Users (
    ID UNIQUEIDENTIFIER PRIMARY KEY,
    Card INT,
    CardNo NVARCHAR(50),
    Label NVARCHAR(50),
    Name NVARCHAR(50),
    Password VARCHAR(32)
);

-- 特权卡：用户是某对象（Type 0 设备、1 实验室）的管理员
CREATE TABLE AdminCard (
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    ObjectID UNIQUEIDENTIFIER,
    Type INT,
    PRIMARY KEY (UserID, ObjectID, Type)
);

-- 设备电源的开/关记录（控制器上报）
CREATE TABLE PowerRecord (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    EquipmentID UNIQUEIDENTIFIER REFERENCES Equipment(ID),
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    PowerStatus INT,
    OpenID INT,
    AppointmentID VARCHAR(50),
    IsNew BIT,
    OpenOperationID UNIQUEIDENTIFIER,
    CloseOperationID UNIQUEIDENTIFIER,
    RecordTime DATETIME
);

-- 实验室电源的开/关记录
CREATE TABLE LabPowerRecord (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    LabID UNIQUEIDENTIFIER REFERENCES Lab(ID),
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    PowerStatus INT,
    OpenID INT,
    AppointmentID VARCHAR(50),
    IsNew BIT,
    OpenOperationID UNIQUEIDENTIFIER,
    CloseOperationID UNIQUEIDENTIFIER,
    RecordTime DATETIME
);

-- 设备的一次使用（开机到关机），ID 即操作 ID
CREATE TABLE OperationRecord (
    ID UNIQUEIDENTIFIER PRIMARY KEY,
    EquipmentID UNIQUEIDENTIFIER REFERENCES Equipment(ID),
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    AppointmentID VARCHAR(50),
    OpenTime DATETIME,
    CloseTime DATETIME,
    CloseUserID UNIQUEIDENTIFIER,
    ProjectID UNIQUEIDENTIFIER,
    ProjectName NVARCHAR(100),
    ProjectType INT,
    FeedbackStatus INT,
    FeedbackComments NVARCHAR(100),
    IsSample BIT,
    SampleNum INT
);

-- 用户对设备的使用授权
CREATE TABLE EquipmentAuthorization (
    EquipmentID UNIQUEIDENTIFIER REFERENCES Equipment(ID),
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    PRIMARY KEY (EquipmentID, UserID)
);

-- 设备的预约
CREATE TABLE Appointment (
    ID VARCHAR(50) PRIMARY KEY,
    EquipmentID UNIQUEIDENTIFIER REFERENCES Equipment(ID),
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    BeginTime DATETIME,
    EndTime DATETIME
);

-- 推送到设备电脑控制器的离线授权记录；IsDeleted 的要从控制器删除；IsUpdated 表示已推送
CREATE TABLE OfflineRecord (
    ID UNIQUEIDENTIFIER PRIMARY KEY,
    EquipmentID UNIQUEIDENTIFIER REFERENCES Equipment(ID),
    UserID UNIQUEIDENTIFIER REFERENCES Users(ID),
    StartDate DATETIME,
    EndDate DATETIME,
    FlagID INT,
    IsDeleted BIT DEFAULT 0,
    IsUpdated BIT DEFAULT 0
);
