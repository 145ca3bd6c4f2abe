/*
 * Logs off, restarts or powers off Windows through Win32 calls. Each public method sleeps three
 * seconds. DoExitWin then enables the shutdown privilege on the current process token and calls
 * ExitWindowsEx with the chosen action plus EWX_FORCE. A false result means the token could not be
 * opened, the privilege was not granted, or ExitWindowsEx failed.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.Util
{
    public class ExitWindows
    {
        /// <summary>  
        /// in process structures  
        /// </summary>  
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TOKEN_PRIVILEGES
        {
            /// <summary>
            /// Layout matches TOKEN_PRIVILEGES with one LUID_AND_ATTRIBUTES entry: a count, a
            /// 64-bit LUID and its attribute flags, packed with no gaps.
            /// </summary>
            public UInt32 PrivilegeCount;
            public Int64 Luid;
            public UInt32 Attributes;
        }


        internal const Int32 SE_PRIVILEGE_ENABLED = 0X2;
        internal const Int32 TOKEN_QUERY = 0X8;
        internal const Int32 TOKEN_ADJUST_PRIVILEGES = 0X20;
        internal const String SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        /// <summary>
        /// EWX_ values are flags combined with OR; each public method pairs one action with
        /// EWX_FORCE.
        /// </summary>
        internal const UInt32 EWX_LOGOFF = 0X0;
        internal const UInt32 EWX_SHUTDOWN = 0X1;
        internal const UInt32 EWX_REBOOT = 0X2;
        internal const UInt32 EWX_FORCE = 0X4;
        internal const UInt32 EWX_POWEROFF = 0X8;
        internal const UInt32 EWX_FORCEIFHUNG = 0X10;
        internal const UInt32 ERROR_SUCCESS = 0;
        [DllImport("kernel32.dll ", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();
        [DllImport("advapi32.dll ", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr h, Int32 acc, ref IntPtr phtok);
        [DllImport("advapi32.dll ", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(String host, String name, ref Int64 pluid);
        [DllImport("advapi32.dll ", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TOKEN_PRIVILEGES newst, Int32 len, IntPtr prev, IntPtr relen);
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool ExitWindowsEx(UInt32 uFlags, UInt32 dwReason);
        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern uint GetLastError();
        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        private static bool DoExitWin(UInt32 uFlags)
        {
            IntPtr hToken = IntPtr.Zero;

            // Both rights are needed: query to open the token and adjust-privileges for the call
            // below; failure returns false before anything is changed.
            if (!OpenProcessToken(GetCurrentProcess(), TOKEN_QUERY | TOKEN_ADJUST_PRIVILEGES, ref hToken))
                return false;

            TOKEN_PRIVILEGES tp;
            tp.PrivilegeCount = 1;
            tp.Luid = 0;
            tp.Attributes = SE_PRIVILEGE_ENABLED;

            LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid);
            // Enables only SeShutdownPrivilege and asks for no previous state. This call can
            // return true without granting the privilege, so success is judged by the last error
            // below rather than by its return value.
            AdjustTokenPrivileges(hToken, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
            CloseHandle(hToken);

            // AdjustTokenPrivileges 的错误码由运行时保存（SetLastError），CloseHandle 不改写它
            if (Marshal.GetLastWin32Error() != ERROR_SUCCESS)
                return false;

            // 实施关闭 
            if (!ExitWindowsEx(uFlags, 0))
                return false;

            return true;
        }

        /// <summary>  
        /// 关闭windows  
        /// </summary>  
        public static bool Shutdown()
        {
            // Blocks the calling thread for three seconds before acting, as Reboot and Logoff also
            // do.
            System.Threading.Thread.Sleep(3000);
            return DoExitWin(EWX_POWEROFF | EWX_FORCE);
        }

        /// <summary>  
        /// 重新启动  
        /// </summary>  
        public static bool Reboot()
        {
            System.Threading.Thread.Sleep(3000);
            return DoExitWin(EWX_REBOOT | EWX_FORCE);
        }

        /// <summary>  
        /// 注销  
        /// </summary>  
        public static bool Logoff()
        {
            System.Threading.Thread.Sleep(3000);

            return DoExitWin(EWX_LOGOFF | EWX_FORCE);
        }
    }
}
