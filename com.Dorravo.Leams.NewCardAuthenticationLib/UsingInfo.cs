/*
 * Keeps the current session's logon, project and user records plus the local time of logon. It
 * persists them as four byte-serialized structs under fixed configuration keys. Logon stamps the
 * time and saves; Logoff re-initializes the three records and saves, overwriting the stored state.
 * Load reads all four back and fails as a whole if any key is missing. The status checks treat an
 * empty operation ID as no active session; otherwise they compare a card number or user name with
 * the stored one.
 */
using System;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 当前使用信息
    /// </summary>
    public class UsingInfo
    {
        //LOGON
        public USERINFOMATION Userinformation;
        public LOGONINFO LogonInfo;
        public PROJECTINFO ProjectInfo;
        /// <summary>
        /// Local clock value captured at Logon; GetUsingTime measures elapsed time from it, and
        /// Logoff leaves it unchanged.
        /// </summary>
        protected SystemTime _logonLocalTime;

        public UsingInfo()
        {
            Userinformation = new USERINFOMATION();
            Userinformation.Init();
            LogonInfo = new LOGONINFO();
            LogonInfo.Init();
            ProjectInfo = new PROJECTINFO();
            ProjectInfo.Init();
            _logonLocalTime = new SystemTime();
        }

        /// <summary>
        /// Writes the four records in order; an exception from any write skips the remaining
        /// writes, is logged and returns false, so earlier keys may hold new values while later
        /// keys keep old ones.
        /// </summary>
        public bool Save()
        {
            try
            {
                DataStorageHepler.SetConfig("UsingInfo_LogonInfo", StructConvert.StructToBytes(LogonInfo));
                DataStorageHepler.SetConfig("UsingInfo_ProjectInfo", StructConvert.StructToBytes(ProjectInfo));
                DataStorageHepler.SetConfig("UsingInfo_LogonLocalTime", StructConvert.StructToBytes(_logonLocalTime.GetAsSystemTime()));
                DataStorageHepler.SetConfig("UsingInfo_Userinformation", StructConvert.StructToBytes(Userinformation));
            }
            catch (System.Exception ex)
            {
                DisplayErrorText(ex.Message);
                return false;
            }

            Output.OutputLog(string.Format("UsingInfo::Save() - ID:{0}", LogonInfo.operationID.ToString()));
            Output.OutputLog(string.Format("UsingInfo::Save() - Card:{0}", LogonInfo.userInfo.card));
            Output.OutputLog(string.Format("UsingInfo::Save() - Success"));
            return true;
        }

        /// <summary>
        /// A missing key throws into the shared catch, so fields read before it are already
        /// replaced while later ones keep their values; the method then logs and returns false.
        /// </summary>
        public bool Load()
        {
            try
            {
                object result = DataStorageHepler.GetConfig("UsingInfo_LogonInfo");
                if (result != null)
                {
                    LogonInfo = (LOGONINFO)StructConvert.BytesToStruct((byte[])result, typeof(LOGONINFO));
                }
                else
                {
                    throw new Exception("Load UserInfo Error!");
                }

                result = DataStorageHepler.GetConfig("UsingInfo_ProjectInfo");
                if (result != null)
                {
                    ProjectInfo = (PROJECTINFO)StructConvert.BytesToStruct((byte[])result, typeof(PROJECTINFO));
                }
                else
                {
                    throw new Exception("Load ProjectInfo Error!");
                }

                result = DataStorageHepler.GetConfig("UsingInfo_LogonLocalTime");
                if (result != null)
                {
                    SYSTEMTIME sysTime = (SYSTEMTIME)StructConvert.BytesToStruct((byte[])result, typeof(SYSTEMTIME));
                    _logonLocalTime = new SystemTime(sysTime);
                }
                else
                {
                    throw new Exception("Load LocalTime Error!");
                }

                result = DataStorageHepler.GetConfig("UsingInfo_Userinformation");
                if (result != null)
                {
                    Userinformation = (USERINFOMATION)StructConvert.BytesToStruct((byte[])result, typeof(USERINFOMATION));
                }
                else
                {
                    throw new Exception("Load PasswordInfo Error!");
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorText(ex.Message);
                return false;
            }

            Output.OutputLog(string.Format("UsingInfo::Save() - ID:{0}", LogonInfo.operationID.ToString()));
            Output.OutputLog(string.Format("UsingInfo::Save() - Card:{0}", LogonInfo.userInfo.card));
            Output.OutputLog(string.Format("UsingInfo::Save() - Success"));
            return true;
        }

        public void Logon()
        {
            // The time is taken before saving so that the persisted logon time belongs to the new
            // session; the result of Save is ignored.
            _logonLocalTime.GetLocalTime();

            Save();
        }

        public void Logoff()
        {
            // Reset blanks the three records but not the logon time, so the saved state keeps the
            // last logon time beside the re-initialized records.
            Reset();

            Save();
        }

        public LOGONINFO GetLogonInfo()
        {
            return LogonInfo;
        }

        public PROJECTINFO GetProjcetInfo()
        {
            return ProjectInfo;
        }

        public string GetUserName()
        {
            return LogonInfo.userInfo.userName;
        }

        public string GetProjectName()
        {
            return ProjectInfo.name;
        }

        public Guid GetOperationID()
        {
            return LogonInfo.operationID;
        }

        public void SetCard(uint card)
        {
            // Changes only the in-memory record; the new card is persisted at the next Save, Logon
            // or Logoff.
            LogonInfo.userInfo.card = card;
        }

        /// <summary>
        /// Reads the clock now and has SystemTime split the span back to the logon time into the
        /// four ref counters.
        /// </summary>
        public void GetUsingTime(ref uint day, ref uint hour, ref uint min, ref uint sec)
        {
            SystemTime localTime = new SystemTime();
            localTime.GetLocalTime();

            localTime.GetSpanTime(_logonLocalTime, ref day, ref hour, ref min, ref sec);
        }

        public string GetLogonTime()
        {
            return _logonLocalTime.ToString();
        }

        //0=本次未登陆，1=登陆为相同用户，2=登陆为不同用户
        public UsingStatus GetStatus(uint card)
        {
            // An empty operation ID means no session whatever the card. Example: with a non-empty
            // ID and stored card 1234, passing 1234 gives SameUser and passing 5678 gives NewUser.
            if (LogonInfo.operationID.Equals(Guid.Empty))
                return UsingStatus.Empty;
            else if (LogonInfo.userInfo.card == card)
                return UsingStatus.SameUser;
            else
                return UsingStatus.NewUser;
        }

        public UsingStatus GetStatusByUserAndPassword(string username)
        {
            if (LogonInfo.operationID.Equals(Guid.Empty))
                return UsingStatus.Empty;
            else
            {
                //由用户输入转为policy支持的USERNAMELEN
                string tmpUserName = StringOperation.ToANSIString(username, 101, false);
                // string.Equals here is ordinal and case-sensitive, so a name differing only in
                // letter case counts as NewUser.
                if (Userinformation.loginUserName.Equals(tmpUserName))
                    return UsingStatus.SameUser;
                else
                    return UsingStatus.NewUser;
            }
        }

        protected void DisplayErrorText(string errMsg)
        {
            Output.OutputLog(errMsg);
        }

        private void Reset()
        {
            LogonInfo.Init();
            ProjectInfo.Init();
            Userinformation.Init();
        }
    }
}
