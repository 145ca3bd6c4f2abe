/*
 * Extension methods turn several enums into Chinese or English display strings. LanguageTypeExtend
 * also converts the language enum to and from culture names such as "zh-CN" and loads or saves it
 * through DataStorageHepler. A value without a case maps to an empty string. Unknown culture
 * names, null results and storage exceptions fall back to LanguageType.zh_CN or to false instead
 * of throwing.
 */
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public static class WelbeViaCtrlModeExtend
    {
        /// <summary>
        /// Only LOGON and LOCKSCR have labels; any other value, including an undefined number cast
        /// to the enum, gives an empty string.
        /// </summary>
        public static string ToCnString(this WelbeViaCtrlMode mode)
        {
            switch (mode)
            {
                case WelbeViaCtrlMode.LOGON:
                    return "登录模式";
                case WelbeViaCtrlMode.LOCKSCR:
                    return "屏保模式";
                default:
                    return "";
            }
        }

        public static string ToEnString(this WelbeViaCtrlMode mode)
        {
            switch (mode)
            {
                case WelbeViaCtrlMode.LOGON:
                    return "Logon";
                case WelbeViaCtrlMode.LOCKSCR:
                    return "LockScreen";
                default:
                    return "";
            }
        }
    }

    public static class WelbeViaSampleExtend
    {
        /// <summary>
        /// Same rule as the mode labels: SAMPLE_NO and SAMPLE_YES only, anything else gives an
        /// empty string.
        /// </summary>
        public static string ToCnString(this WelbeViaSample sample)
        {
            switch (sample)
            {
                case WelbeViaSample.SAMPLE_NO:
                    return "不需要送样";
                case WelbeViaSample.SAMPLE_YES:
                    return "需要送样";
                default:
                    return "";
            }
        }

        public static string ToEnString(this WelbeViaSample sample)
        {
            switch (sample)
            {
                case WelbeViaSample.SAMPLE_NO:
                    return "No";
                case WelbeViaSample.SAMPLE_YES:
                    return "Yes";
                default:
                    return "";
            }
        }
    }
    public static class NetModelExtend
    {
        /// <summary>
        /// Only a Chinese label exists for this enum; Net and Ble are the only mapped values.
        /// </summary>
        public static string ToCnString(this NetModel controllerMode)
        {
            switch (controllerMode)
            {
                case NetModel.Net:
                    return "网络";
                case NetModel.Ble:
                    return "蓝牙";               
                default:
                    return "";
            }
        }
    }
    public static class ControllerModeExtend
    {
        public static string ToCnString(this ControllerMode controllerMode)
        {
            switch (controllerMode)
            {
                case ControllerMode.LockScreen:
                    return "锁屏";
                case ControllerMode.Soft:
                    return "指定软件";
                default:
                    return "";
            }
        }
    }
    public static class ControllerTypeExtend
    {
        /// <summary>
        /// Because it takes a LanguageType argument, no Enum.ToString overload matches it, so this
        /// extension is chosen; a plain controllerType.ToString() still gives the enum name.
        /// </summary>
        public static string ToString(this ControllerType controllerType, LanguageType languageType)
        {
            // Language is checked first; a language without a case, or a type without a case in
            // that language, falls through to the empty string.
            switch (languageType)
            {
                case LanguageType.zh_CN:
                    switch (controllerType)
                    {
                        case ControllerType.File: return "文件";
                        case ControllerType.Folder: return "文件夹";
                        case ControllerType.MD5: return "文件MD5";
                    }
                    break;
                case LanguageType.en_US:
                    switch (controllerType)
                    {
                        case ControllerType.File: return "File";
                        case ControllerType.Folder: return "Folder";
                        case ControllerType.MD5: return "File MD5";
                    }
                    break;
            }
            return "";
        }
    }

    public static class LanguageTypeExtend
    {
        public static string ToName(this LanguageType languageType)
        {
            try
            {
                switch (languageType)
                {
                    // These names are the text FileStorageHelper.SetLanguage writes and ToEnum
                    // reads back, so they must match the cases in ToEnum.
                    case LanguageType.zh_CN: return "zh-CN";
                    case LanguageType.en_US: return "en-US";
                }
            }
            catch (Exception)
            { }
            return "";
        }

        /// <summary>
        /// Not an extension method; the match is exact and case-sensitive, so "zh-cn", null or any
        /// other unknown text maps to zh_CN without throwing.
        /// </summary>
        public static LanguageType ToEnum(string languageType)
        {
            try
            {
                switch (languageType)
                {
                    case "zh-CN": return LanguageType.zh_CN;
                    case "en-US": return LanguageType.en_US;
                }
            }
            catch (Exception)
            { }

            return LanguageType.zh_CN;
        }

        /// <summary>
        /// Swallows every exception from storage, so any read failure as well as a null result
        /// gives zh_CN.
        /// </summary>
        public static LanguageType GetConfig()
        {
            try
            {
                string language = DataStorageHepler.GetLanguage();
                if (language != null)
                    return LanguageTypeExtend.ToEnum(language);
            }
            catch (Exception)
            { }
            return LanguageType.zh_CN;
        }

        /// <summary>
        /// Returns false both when the backend returns false and when it throws.
        /// </summary>
        public static bool SetConfig(LanguageType languageType)
        {
            try
            {
                return DataStorageHepler.SetLanguage(languageType);
            }
            catch (Exception)
            { }
            return false;
        }
    }

    public static class UsingStatusExtend
    {
        /// <summary>
        /// Empty, SameUser and NewUser are the only mapped values; the English variant below maps
        /// the same three.
        /// </summary>
        public static string ToCnString(this UsingStatus status)
        {
            switch (status)
            {
                case UsingStatus.Empty: return "没有上次登录用户";
                case UsingStatus.SameUser: return "同一登录用户";
                case UsingStatus.NewUser: return "新登录用户";
            }
            return "";
        }

        public static string ToEnString(this UsingStatus status)
        {
            switch (status)
            {
                case UsingStatus.Empty: return "Empty";
                case UsingStatus.SameUser: return "SameUser";
                case UsingStatus.NewUser: return "NewUser";
            }
            return "";
        }
    }
}
