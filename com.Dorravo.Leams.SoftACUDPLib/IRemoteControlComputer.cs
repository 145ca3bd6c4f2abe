/*
 * Operations on a remotely controlled computer: open with logon and project data, shut down, log
 * off, and report log status and IP address.
 */
using com.Dorravo.Leams.DataStruct;
using SoftAC = com.Dorravo.Leams.DataStruct.SoftAC;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public interface IRemoteControlComputer {
        bool RemoteOpen(SoftAC.LOGONINFO loginfo, SoftAC.PROJECTINFO projectInfo);
        bool RemoteShutdown();
        SoftAC.LogStatus GetLogStatus();
        long GetIPAddress();
        bool RemoteLogoff();
    }
 
}
