namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public enum WelbeViaCtrlMode
    {
        LOGON = 0,
        /// <summary>
        /// Implicitly 1, following the explicit 0 of LOGON.
        /// </summary>
        LOCKSCR
    }
}
