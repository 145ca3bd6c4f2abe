using com.Dorravo.Leams.DataStruct;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public interface IRemoteControlComputer {
        bool RemoteOpen(SoftAC.LOGONINFO loginfo, SoftAC.PROJECTINFO projectInfo);
        bool RemoteShutdown();
        SoftAC.LogStatus GetLogStatus();
        long GetIPAddress();
        bool RemoteLogoff();
    }
 
}
