/*
 * Holds the current logon session (LOGONINFO, PROJECTINFO, USERINFOMATION and the local logon
 * time) and stores each part as a binary blob under its own Config key through DataStorageHepler.
 * Save serializes the structs with StructConvert. Load reads the four keys back in the same order
 * and returns false if any key is missing. Logon records the logon time and then saves. Logoff
 * reinitializes the three structs and then saves. GetStatus and GetStatusByUserAndPassword compare
 * a card or user name with the stored session, and treat an empty operation ID as no session.
 */
using System;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    //SIP2240中使用读取保存下载权限返回的userinfo
    public class UsingInfo
    {
        public USERINFOMATION Userinformation;
        public LOGONINFO LogonInfo;
        public PROJECTINFO ProjectInfo;
        /// <summary>
        /// Saved as a SYSTEMTIME and rebuilt through new SystemTime on Load.
        /// </summary>
        protected SystemTime _logonLocalTime;

        public UsingInfo()
        {
            Userinformation = new com.Dorravo.Leams.DataStruct.SoftAC.USERINFOMATION();
            Userinformation.Init();
            LogonInfo = new com.Dorravo.Leams.DataStruct.SoftAC.LOGONINFO();
            LogonInfo.Init();
            ProjectInfo = new com.Dorravo.Leams.DataStruct.SoftAC.PROJECTINFO();
            ProjectInfo.Init();
            _logonLocalTime = new SystemTime();
        }

        /// <summary>
        /// Writes the keys one at a time, so a failure stops the remaining writes while earlier
        /// keys stay written. Errors are logged and the method returns false.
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
            catch (System.Exception e)
            {
                DisplayErrorText(e.ToString());
                return false;
            }

            Output.OutputLog(String.Format("UsingInfo::Save() - ID:{0}", LogonInfo.operationID.ToString()));
            Output.OutputLog(String.Format("UsingInfo::Save() - Card:{0}", LogonInfo.userInfo.card));
            Output.OutputLog(String.Format("UsingInfo::Save() - Success"));

            return true;
        }

        /// <summary>
        /// A missing key throws and the catch returns false. Fields already loaded before the
        /// failure keep their new values.
        /// </summary>
        public bool Load()
        {
            try
            {
                object logonInfoObj = DataStorageHepler.GetConfig("UsingInfo_LogonInfo");
                if (logonInfoObj != null)
                {
                    LogonInfo = ((LOGONINFO)StructConvert.BytesToStruct((byte[])logonInfoObj, typeof(LOGONINFO)));
                }
                else
                {
                    throw new System.Exception("Load UserInfo Error!");
                }

                object projectInfoObj = DataStorageHepler.GetConfig("UsingInfo_ProjectInfo");
                if (projectInfoObj != null)
                {
                    ProjectInfo = ((PROJECTINFO)StructConvert.BytesToStruct((byte[])projectInfoObj, typeof(PROJECTINFO)));
                }
                else
                {
                    throw new System.Exception("Load ProjectInfo Error!");
                }

                object logonLocalTimeObj = DataStorageHepler.GetConfig("UsingInfo_LogonLocalTime");
                if (logonLocalTimeObj != null)
                {
                    SYSTEMTIME logonLocalTimeSys = (SYSTEMTIME)StructConvert.BytesToStruct((byte[])logonLocalTimeObj, typeof(SYSTEMTIME));
                    _logonLocalTime = new SystemTime(logonLocalTimeSys);
                }
                else
                {
                    throw new System.Exception("Load LocalTime Error!");
                }

                object logonInformationObj = DataStorageHepler.GetConfig("UsingInfo_Userinformation");
                if (logonInformationObj != null)
                {
                    Userinformation = ((USERINFOMATION)StructConvert.BytesToStruct((byte[])logonInformationObj, typeof(USERINFOMATION)));
                }
                else
                {
                    throw new System.Exception("Load PasswordInfo Error!");
                }

            }
            catch (System.Exception e)
            {
                DisplayErrorText(e.ToString());
                return false;
            }

            Output.OutputLog(String.Format("UsingInfo::Save() - ID:{0}", LogonInfo.operationID.ToString()));
            Output.OutputLog(String.Format("UsingInfo::Save() - Card:{0}", LogonInfo.userInfo.card));
            Output.OutputLog(String.Format("UsingInfo::Save() - Success"));

            return true;
        }

        /// <summary>
        /// Records the logon time before saving, so GetUsingTime measures from this call.
        /// </summary>
        public void Logon()
        {
            _logonLocalTime.GetLocalTime();
            Save();
        }

        public void Logoff()
        {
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

        /// <summary>
        /// Changes the value in memory only; it is persisted on the next Save.
        /// </summary>
        public void SetCard(uint card)
        {
            LogonInfo.userInfo.card = card;
        }

        /// <summary>
        /// Splits the time from logon until now into days, hours, minutes and seconds through
        /// GetSpanTime.
        /// </summary>
        public void GetUsingTime(ref uint day, ref uint hour, ref uint min, ref uint sec)
        {
            SystemTime curTime = new SystemTime();
            curTime.GetLocalTime();
            curTime.GetSpanTime(_logonLocalTime, ref day, ref hour, ref min, ref sec);
        }

        public string GetLogonTime()
        {
            return _logonLocalTime.ToString();
        }

        /// <summary>
        /// Returns Empty when no operation ID is set, SameUser when the card matches the stored
        /// card, and NewUser otherwise.
        /// </summary>
        public UsingStatus GetStatus(uint card)
        {
            if (LogonInfo.operationID.Equals(Guid.Empty))
            {
                return UsingStatus.Empty;
            }
            else
            {
                if (LogonInfo.userInfo.card == card)
                {
                    return UsingStatus.SameUser;
                }
                else
                {
                    return UsingStatus.NewUser;
                }
            }
        }
        public UsingStatus GetStatusByUserAndPassword(string username)
        {
            if (LogonInfo.operationID.Equals(Guid.Empty))
            {
                return UsingStatus.Empty;
            }
            else
            {
                // Converts the name with ToANSIString before comparing it with loginUserName; the
                // comparison is exact.
                string name = StringOperation.ToANSIString(username, 101, false);
                if (Userinformation.loginUserName.Equals(name))
                {
                    return UsingStatus.SameUser;
                }
                else
                {
                    return UsingStatus.NewUser;                    
                }
             }
        }

        protected void DisplayErrorText(string errMsg)
        {
            Output.OutputLog(errMsg);
        }

        /// <summary>
        /// Reinitializes the three structs only; _logonLocalTime keeps its last value.
        /// </summary>
        private void Reset()
        {
            LogonInfo.Init();
            ProjectInfo.Init();
            Userinformation.Init();
        }
    }
}
