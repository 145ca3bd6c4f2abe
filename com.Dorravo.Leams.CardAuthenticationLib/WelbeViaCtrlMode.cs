/*
 * Two control modes; LOCKSCR is implicitly numbered 1, after LOGON.
 */
namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public enum WelbeViaCtrlMode
    {
        LOGON = 0,
        LOCKSCR
    }
}
