namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// As the first member this is zero, so an unset LanguageType means zh_CN.
        /// </summary>
        zh_CN, //简体

        en_US, //美式

        system,
    }
}
