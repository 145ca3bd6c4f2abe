/*
 * Maps WelbeViaCtrlMode to Chinese and English display labels for logon mode and lock-screen mode.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public static class WelbeViaCtrlModeExtend
    {
        public static string ToCnString(this WelbeViaCtrlMode mode)
        {
            switch (mode)
            {
                case WelbeViaCtrlMode.LOGON:
                    {
                        return "登录模式";
                    }
                case WelbeViaCtrlMode.LOCKSCR:
                    {
                        return "屏保模式";
                    }
            }
            // Reached for any value other than LOGON and LOCKSCR, since the switch has no default
            // branch; the same holds in ToEnString.
            return "";
        }

        public static string ToEnString(this WelbeViaCtrlMode mode)
        {
            switch (mode)
            {
                case WelbeViaCtrlMode.LOGON:
                    {
                        return "Logon";
                    }
                case WelbeViaCtrlMode.LOCKSCR:
                    {
                        return "LockScreen";
                    }
            }
            return "";
        }
    }
}
