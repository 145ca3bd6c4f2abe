/*
 * Enumerates two language choices named after the zh_CN and en_US locale tags.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public enum LanguageType
    {
        zh_CN,
        en_US
    }
}
