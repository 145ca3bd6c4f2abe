/*
 * Converts LanguageType values to and from culture-style names and reads and writes the saved
 * language through DataStorageHepler. Every path falls back instead of throwing: an unknown enum
 * gives an empty name, an unknown name gives zh_CN, and storage errors are swallowed, with
 * GetConfig then returning zh_CN.
 */
using System;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 语言类型的扩展类
    /// </summary>
    public static class LanguageTypeExtend
    {
        public static string ToName(this LanguageType languageType)
        {
            try
            {
                switch (languageType)
                {
                    case LanguageType.zh_CN:
                        return "zh-CN";
                    case LanguageType.en_US:
                        return "en-US";
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so zh-cn or zh_CN fall through to the zh_CN
        /// default.
        /// </summary>
        public static LanguageType ToEnum(string languageType)
        {
            try
            {
                switch (languageType)
                {
                    case "zh-CN":
                        return LanguageType.zh_CN;
                    case "en-US":
                        return LanguageType.en_US;
                }
            }
            catch (Exception)
            {
            }
            return LanguageType.zh_CN;
        }

        /// <summary>
        /// 从数据存储中得到当前的语言设置
        /// </summary>
        public static LanguageType GetConfig()
        {
            try
            {
                string lang = DataStorageHepler.GetLanguage();
                if (lang != null)
                    return ToEnum(lang);
            }
            catch (Exception)
            {
            }

            // 默认
            return LanguageType.zh_CN;
        }

        /// <summary>
        /// 将当前语言设置存储到存储中
        /// </summary>
        public static void SetConfig(LanguageType languageType)
        {
            try
            {
                // The bool returned by SetLanguage is discarded, so a save that reports failure is
                // silent to the caller.
                DataStorageHepler.SetLanguage(languageType);
            }
            catch (Exception)
            {
            }
        }
    }
}
