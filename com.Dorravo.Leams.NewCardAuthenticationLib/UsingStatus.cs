namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// The result of the status checks. Empty means no operation ID is recorded.
    /// </summary>
    public enum UsingStatus
    {
        Empty,
        SameUser,
        NewUser
    }
}
