using System;
using System.Timers;

using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    // IPC通信
    public class IpcService : MarshalByRefObject
    {
        public static readonly string IpcPortName = "zennorixIpcServer";
        public static readonly string IpcName = "Ipc";
        public static readonly string IpcUrl = "ipc://" + IpcPortName + "/" + IpcName;

        /// <summary>
        /// 用来标示系统已经执行了登录方法lib.LogonClient()
        /// </summary>
        public bool IsLogin = false;
    }
}
