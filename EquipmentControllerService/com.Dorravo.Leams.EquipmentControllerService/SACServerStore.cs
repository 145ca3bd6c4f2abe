/*
 * Implements the data side of the SAC server. Each request from a controller, identified by its
 * IP, fills an Accessor with parameters, runs a stored procedure and copies the results into the
 * protocol structs, converting strings between ANSI buffers and Unicode. Equipment is resolved
 * from the IP through GetEquipmentID, and admin-card lookups, password checks and paged user lists
 * all build on that. Serial numbers registered per IP live in a locked dictionary, while the
 * encryption key is computed from the IP itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.DB.Dao;
using com.Dorravo.Leams.DB.Db;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.EquipmentControllerService
{
    /// <summary>
    /// 软件授权服务器的数据仓储：经存储过程读写 LEAMS 数据库
    /// </summary>
    public class SACServerStore : ISACServerStore
    {
        /// <summary>
        /// 预约开始前可提前开机的分钟数
        /// </summary>
        const int AnticipatingMinutes = 0;

        /// <summary>
        /// spGetAdminCardList 的对象类型：设备
        /// </summary>
        const int AdminCardOfEquipment = 0;

        /// <summary>
        /// Set once in the constructor and reported to the caller in every GetOpenAuthorization.
        /// </summary>
        private bool __useTwoReadCard;
        private string __ginaFile;
        /// <summary>
        /// Shared by all request threads, so every access locks on the dictionary itself.
        /// </summary>
        private Dictionary<string, SERIALNUM> __serialNums = new Dictionary<string, SERIALNUM>();

        public SACServerStore(bool useTwoReadCard, string ginaFile)
        {
            __useTwoReadCard = useTwoReadCard;
            __ginaFile = ginaFile;
        }

        public bool GetOpenAuthorization(uint card, string strIP, ref USERINFO userInfo, ref PROJECTINFO projectInfo, ref byte useTwoReadCard)
        {
            // Set before the database call, so the caller receives the flag even when
            // authorization is refused.
            useTwoReadCard = (byte)(__useTwoReadCard ? 1 : 0);

            Accessor<CheckOpenAuthorizationAndGetLastProject> accessor = new Accessor<CheckOpenAuthorizationAndGetLastProject>();
            accessor.Data.IP = strIP;
            accessor.Data.Card = (int)card;
            accessor.Data.AnticipatingMinutes = AnticipatingMinutes;
            accessor.ExecuteProcedure();
            // Both OK and ADMIN grant access. Any other result is logged with the procedure's
            // Remark and returns false with userInfo and projectInfo untouched.
            if (accessor.Data.Result != (int)LogIn.OK && accessor.Data.Result != (int)LogIn.ADMIN)
            {
                Output.OutputLog(String.Format("SACServerStore.GetOpenAuthorization() - {0} card:{1} result:{2} {3}", strIP, card, accessor.Data.Result, accessor.Data.Remark));
                return false;
            }

            userInfo.card = card;
            userInfo.userName = StringOperation.ToANSIString(accessor.Data.UserName, 101, false);
            // projectInfo is reset first, so without a project the id, name and type keep their
            // Init defaults; appointmentId is still filled below.
            projectInfo.Init();
            if (accessor.Data.HasProject)
            {
                projectInfo.id = accessor.Data.ProjectId;
                projectInfo.name = StringOperation.ToANSIString(accessor.Data.ProjectName, 101, false);
                projectInfo.type = (byte)accessor.Data.ProjectType;
            }
            projectInfo.appointmentId = StringOperation.ToANSIString(accessor.Data.AppointmentId, 51, false);
            return true;
        }

        public bool GetOpenAuthorizationByPassword(uint card, string strIP, string pwd, ref USERINFO userInfo, ref PROJECTINFO projectInfo, ref byte useTwoReadCard)
        {
            // The card must be one of the equipment's admin cards and the password must match its
            // stored hash; the normal authorization check then still runs and can still refuse.
            foreach (GetAdminCard user in GetEquipmentAdminCards(strIP))
            {
                if (user.Card == (int)card && IsPassword(pwd, user.Password))
                {
                    return GetOpenAuthorization(card, strIP, ref userInfo, ref projectInfo, ref useTwoReadCard);
                }
            }
            // No admin cards, an unknown IP, or no matching card and password all give false.
            return false;
        }

        public bool GetOpenAuthorizationByUserAndPassword(string strIP, string loginName, string password, ref USERINFO userInfo, ref PROJECTINFO projectInfo, ref byte useTwoReadCard, ref uint card)
        {
            foreach (GetAdminCard user in GetEquipmentAdminCards(strIP))
            {
                // The login name is compared with ==, an exact case-sensitive match, and the first
                // matching admin entry wins.
                if (user.Label == loginName && IsPassword(password, user.Password))
                {
                    // card is written as soon as a name and password match, even if the
                    // authorization check that follows fails.
                    card = (uint)user.Card;
                    return GetOpenAuthorization(card, strIP, ref userInfo, ref projectInfo, ref useTwoReadCard);
                }
            }
            return false;
        }

        public bool GetCloseAuthorization(uint card, string strIP, Guid operationId, FEEDBACK feedback, bool isSample, uint sampleNum)
        {
            // Records the close with its feedback and sample count; the boolean result comes
            // straight from the procedure's IsOK.
            Accessor<SaveFeedback> accessor = new Accessor<SaveFeedback>();
            accessor.Data.IP = strIP;
            accessor.Data.Card = (int)card;
            accessor.Data.OperationId = operationId;
            accessor.Data.FeedbackStatus = feedback.equipmentStatus;
            accessor.Data.FeedbackComments = StringOperation.ToUnicodeString(feedback.comments);
            accessor.Data.IsSample = isSample;
            accessor.Data.SampleNum = (int)sampleNum;
            accessor.ExecuteProcedure();
            return accessor.Data.IsOK;
        }

        public bool SaveProject(uint card, string strIP, PROJECTINFO project, ref LOGONINFO logonInfo)
        {
            Accessor<SaveProject> accessor = new Accessor<SaveProject>();
            accessor.Data.IP = strIP;
            accessor.Data.Card = (int)card;
            accessor.Data.ProjectId = project.id;
            accessor.Data.ProjectName = StringOperation.ToUnicodeString(project.name);
            accessor.Data.ProjectType = project.type;
            accessor.Data.OperationId = logonInfo.operationID;
            accessor.Data.AppointmentId = StringOperation.ToUnicodeString(project.appointmentId);
            accessor.ExecuteProcedure();
            // On failure logonInfo is left as it came in; on success the user name and logon time
            // stored by the procedure are copied back into it.
            if (!accessor.Data.IsOK)
            {
                return false;
            }

            logonInfo.userInfo.userName = StringOperation.ToANSIString(accessor.Data.UserName, 101, false);
            SystemTime logonTime = new SystemTime();
            // SystemTime converts the database DateTime into the SYSTEMTIME the controller
            // expects.
            logonTime.Init(accessor.Data.LogonTime);
            logonInfo.logonTime = logonTime.GetAsSystemTime();
            return true;
        }

        public bool SaveOfflineOn(string strIP, COMMAND_ON_OFFLINE cmdOfflineOn)
        {
            Accessor<SaveOfflineProject> accessor = new Accessor<SaveOfflineProject>();
            accessor.Data.IP = strIP;
            accessor.Data.Card = (int)cmdOfflineOn.onCmd.card;
            accessor.Data.ProjectId = cmdOfflineOn.onCmd.project.id;
            accessor.Data.ProjectName = StringOperation.ToUnicodeString(cmdOfflineOn.onCmd.project.name);
            accessor.Data.ProjectType = cmdOfflineOn.onCmd.project.type;
            accessor.Data.OperationId = cmdOfflineOn.onCmd.operationID;
            accessor.Data.AppointmentId = StringOperation.ToUnicodeString(cmdOfflineOn.onCmd.project.appointmentId);
            // The time supplied by the controller goes through ToDateTime, which throws if its
            // fields do not form a valid date.
            accessor.Data.LogonTime = ToDateTime(cmdOfflineOn.onTime);
            accessor.ExecuteProcedure();
            return accessor.Data.IsOK;
        }

        public bool SaveOfflineOff(string strIP, COMMAND_OFF_OFFLINE cmdOfflineOff)
        {
            // Commands without sample data are saved as not a sample, with a sample count of 0.
            return SaveOfflineFeedback(strIP, cmdOfflineOff.offCmd.card, cmdOfflineOff.offCmd.operationID, cmdOfflineOff.offCmd.feedback,
                cmdOfflineOff.offTime, false, 0);
        }

        public bool SaveOfflineOff(string strIP, COMMAND_OFF_OFFLINE_WITH_SAMPLE cmdOfflineOff)
        {
            // Any non-zero isSample byte counts as a sample.
            return SaveOfflineFeedback(strIP, cmdOfflineOff.offCmd.card, cmdOfflineOff.offCmd.operationID, cmdOfflineOff.offCmd.feedback,
                cmdOfflineOff.offTime, cmdOfflineOff.offCmd.isSample != 0, cmdOfflineOff.offCmd.sampleNum);
        }

        private bool SaveOfflineFeedback(string strIP, uint card, Guid operationId, FEEDBACK feedback, SYSTEMTIME offTime, bool isSample, uint sampleNum)
        {
            Accessor<SaveOfflineFeedback> accessor = new Accessor<SaveOfflineFeedback>();
            accessor.Data.IP = strIP;
            accessor.Data.Card = (int)card;
            accessor.Data.OperationId = operationId;
            accessor.Data.FeedbackStatus = feedback.equipmentStatus;
            accessor.Data.FeedbackComments = StringOperation.ToUnicodeString(feedback.comments);
            accessor.Data.LogoffTime = ToDateTime(offTime);
            accessor.Data.IsSample = isSample;
            accessor.Data.SampleNum = (int)sampleNum;
            accessor.ExecuteProcedure();
            return accessor.Data.IsOK;
        }

        public bool Registry(string strIP, SERIALNUM serialNum)
        {
            lock (__serialNums)
            {
                // Indexer assignment overwrites an earlier registration from the same IP instead
                // of throwing, and the method always reports success.
                __serialNums[strIP] = serialNum;
            }
            return true;
        }

        public bool UnRegistry(string strIP)
        {
            lock (__serialNums)
            {
                // Returns false when the IP was never registered or was already removed.
                return __serialNums.Remove(strIP);
            }
        }

        /// <summary>
        /// 电脑控制器加密用的密钥：其IP的ASCII，不足16字节以'1'补足（同 ClientController）
        /// </summary>
        public byte[] GetSerialNum(string strIP)
        {
            byte[] key = new byte[16];
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strIP);
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = (i < bytes.Length) ? bytes[i] : (byte)'1';
            }
            return key;
        }

        public bool GetCardReg(string strIP, ref CARDREGISTRY cards)
        {
            // Init runs first so unused slots keep their defaults when there are fewer admin cards
            // than slots; cards beyond the array length are dropped.
            cards.Init();
            GetAdminCard[] adminCards = GetEquipmentAdminCards(strIP);
            for (int i = 0; i < adminCards.Length && i < cards.cards.Length; i++)
            {
                cards.cards[i] = (uint)adminCards[i].Card;
            }
            return true;
        }

        public bool GetEquipmentUsers(string strIP, ushort nextUserNo, ref ReplyGetEquipmentUsersMaker replyMaker)
        {
            Guid equipmentId = Guid.Empty;
            // An IP with no equipment gives false. Equipment with no users gives true with nothing
            // added.
            if (!GetEquipmentID(strIP, ref equipmentId))
            {
                return false;
            }
            Accessor<GetAuthrizationUser> accessor = new Accessor<GetAuthrizationUser>();
            // Rows are ordered by card so that index nextUserNo points at the same row across
            // successive paging requests, as long as the authorizations do not change in between.
            IList<GetAuthrizationUser> users = accessor.Query(
                "SELECT u.Name AS UserName, u.Card FROM EquipmentAuthorization a JOIN Users u ON u.ID = a.UserID WHERE a.EquipmentID = @EquipmentID ORDER BY u.Card",
                new SqlParameter("@EquipmentID", equipmentId));
            // Starts at the caller's index. With 45 users and nextUserNo 30 it offers rows 30 to
            // 44, stopping early when AddUser returns false; an index past the end adds nothing.
            for (int i = nextUserNo; users != null && i < users.Count; i++)
            {
                if (!replyMaker.AddUser((uint)users[i].Card, users[i].UserName))
                {
                    break;
                }
            }
            return true;
        }

        public bool GetGinaVersion(ref GINAVERSION version)
        {
            // Needs a four-part version such as 1.2.3.4. Any other part count returns false, and a
            // part that is not a number from 0 to 65535 makes UInt16.Parse throw.
            string[] parts = FileOperation.GetFileVersion(__ginaFile).Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            version.major = UInt16.Parse(parts[0]);
            version.minor = UInt16.Parse(parts[1]);
            version.build = UInt16.Parse(parts[2]);
            version.revision = UInt16.Parse(parts[3]);
            return true;
        }

        public bool GetAppointmentInfo(Guid operationId, ref APPOINTMENTINFO appointmentInfo)
        {
            Accessor<GetCurrentAndNextAppointmentInfo> accessor = new Accessor<GetCurrentAndNextAppointmentInfo>();
            accessor.Data.OperationId = operationId;
            accessor.ExecuteProcedure();

            // The method always returns true; the procedure's outcome travels in result, and the
            // four times are converted whatever that result is.
            appointmentInfo.result = (byte)accessor.Data.Result;
            appointmentInfo.curBeginTime = ToSystemTime(accessor.Data.CurrentAppointmentBeginTime);
            appointmentInfo.curEndTime = ToSystemTime(accessor.Data.CurrentAppointmentEndTime);
            appointmentInfo.nextBeginTime = ToSystemTime(accessor.Data.NextAppointmentBeginTime);
            appointmentInfo.nextEndTime = ToSystemTime(accessor.Data.NextAppointmentEndTime);
            appointmentInfo.nextUserName = StringOperation.ToANSIString(accessor.Data.NextAppointmentUserName, 101, false);
            return true;
        }

        public bool GetAdminUserCardReg(string strIP, ushort nextAdminUserCardNo, ref ReplyGetAdminUserCardMaker replyMaker)
        {
            GetAdminCard[] adminCards = GetEquipmentAdminCards(strIP);
            // Pages like GetEquipmentUsers, but over the admin cards in the order the procedure
            // returns them.
            for (int i = nextAdminUserCardNo; i < adminCards.Length; i++)
            {
                if (!replyMaker.AddAdminUserCard((uint)adminCards[i].Card, adminCards[i].Label, adminCards[i].Password))
                {
                    break;
                }
            }
            return true;
        }

        public bool GetEquipmentID(string strIP, ref Guid equipmentId)
        {
            Accessor<GetEquipmentIdFromIP> accessor = new Accessor<GetEquipmentIdFromIP>();
            accessor.Data.IP = strIP;
            accessor.ExecuteProcedure();
            // equipmentId is assigned whatever IsOK says, so callers must check the return value
            // before using it.
            equipmentId = accessor.Data.EquipmentId;
            return accessor.Data.IsOK;
        }

        /// <summary>
        /// 设备的特权卡（管理员的卡号、登录名、密码）
        /// </summary>
        private GetAdminCard[] GetEquipmentAdminCards(string strIP)
        {
            Guid equipmentId = Guid.Empty;
            if (!GetEquipmentID(strIP, ref equipmentId))
            {
                // Returning an empty array instead of null lets every caller loop over the result
                // without a null check.
                return new GetAdminCard[0];
            }
            return ProcedureDao.spGetAdminCardList(equipmentId, AdminCardOfEquipment) ?? new GetAdminCard[0];
        }

        /// <summary>
        /// 数据库存放密码的MD5（十六进制）
        /// </summary>
        private static bool IsPassword(string password, string md5Password)
        {
            // The password is converted, hashed into 16 bytes and written as hex, then compared
            // ignoring case, so stored hex in upper or lower case both match.
            byte[] md5 = new byte[16];
            MD5Operation.Encrypt(StringOperation.ToUnicodeString(password), md5);
            return String.Equals(StringOperation.ToHexString(md5, 16), md5Password, StringComparison.OrdinalIgnoreCase);
        }

        private static DateTime ToDateTime(SYSTEMTIME time)
        {
            // Milliseconds are dropped, and a zeroed or invalid SYSTEMTIME makes the DateTime
            // constructor throw ArgumentOutOfRangeException.
            return new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond);
        }

        private static SYSTEMTIME ToSystemTime(DateTime time)
        {
            // Goes through the SystemTime helper and unwraps the raw struct for the reply.
            SystemTime systemTime = new SystemTime();
            systemTime.Init(time);
            return systemTime.GetAsSystemTime();
        }
    }
}
