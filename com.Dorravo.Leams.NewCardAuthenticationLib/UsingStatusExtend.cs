/*
 * Gives each UsingStatus value a Chinese label and an English label for display; both methods
 * cover the same three cases and return an empty string for any other value.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 使用状态的扩展类
    /// </summary>
    public static class UsingStatusExtend
    {
        public static string ToCnString(this UsingStatus status)
        {
            switch (status)
            {
                case UsingStatus.Empty:
                    return "没有上次登录用户";
                case UsingStatus.SameUser:
                    return "同一登录用户";
                case UsingStatus.NewUser:
                    return "新登录用户";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The English labels equal the enum member names; a new member needs a case in both
        /// methods to get a label.
        /// </summary>
        public static string ToEnString(this UsingStatus status)
        {
            switch (status)
            {
                case UsingStatus.Empty:
                    return "Empty";
                case UsingStatus.SameUser:
                    return "SameUser";
                case UsingStatus.NewUser:
                    return "NewUser";
                default:
                    return "";
            }
        }
    }
}
