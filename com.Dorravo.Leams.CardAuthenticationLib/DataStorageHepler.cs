/*
 * Routes storage calls for configuration blobs, command cache blocks, offline card records, the
 * language setting and BLE logon records to one of two backends chosen by __mode:
 * FileStorageHelper's XML file or SQLiteDBStorageHelper. __mode is a readonly field initialised to
 * "Mdb" and never reassigned, so every switch takes the SQLite branch. Each switching method
 * returns the backend's result or lets its exception pass through, and throws ExceptionEx itself
 * only for an unknown mode. Of the BLE methods only AddBLERecord checks the mode; the other four
 * call SQLiteDBStorageHelper directly.
 */
using System;
using System.IO;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;
using System.Data.SQLite;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 存储帮助类
    /// 包括配置、缓存、离线记录的读写
    /// </summary>
    public class DataStorageHepler
    {
        public static string connectionString;
        /// <summary>
        /// Path of the XML file that FileStorageHelper loads, and saves on writes, in each call; it
        /// must be set before any File-mode call.
        /// </summary>
        public static string fileString;
        /// <summary>
        /// Selects the backend; any value other than "File" or "Mdb" makes each switching method
        /// throw ExceptionEx naming that method.
        /// </summary>
        private static readonly string __mode = "Mdb";

        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            // The other switching methods below follow this same shape, so adding a backend means
            // adding a case to each of them.
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.SetConfig(ConfigName, ConfigContent);

                case "Mdb":
                    return SQLiteDBStorageHelper.SetConfig(ConfigName, ConfigContent);

                default:
                    throw new ExceptionEx("DataStorageHepler.SetConfig", "未知模式");
            }
        }

        public static object GetConfig(string ConfigName)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.GetConfig(ConfigName);

                case "Mdb":
                    return SQLiteDBStorageHelper.GetConfig(ConfigName);

                default:
                    throw new ExceptionEx("DataStorageHepler.GetConfig", "未知模式");
            }
        }

        public static bool SetCache(byte[] CmdBuffer)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.SetCache(CmdBuffer);

                case "Mdb":
                    return SQLiteDBStorageHelper.SetCache(CmdBuffer);

                default:
                    throw new ExceptionEx("DataStorageHepler.SetCache", "未知模式");
            }
        }

        /// <summary>
        /// Returned as object; the File backend gives a byte[] holding the first cache block, or
        /// null when there is none.
        /// </summary>
        public static object GetCache()
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.GetCache();

                case "Mdb":
                    return SQLiteDBStorageHelper.GetCache();

                default:
                    throw new ExceptionEx("DataStorageHepler.GetCache", "未知模式");
            }
        }

        /// <summary>
        /// Returns the backend's count; the File backend returns 1 when it removed a block and 0
        /// when the cache was empty.
        /// </summary>
        public static int DeleteFirstCacheBlock()
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.DeleteFirstCacheBlock();

                case "Mdb":
                    return SQLiteDBStorageHelper.DeleteFirstCacheBlock();

                default:
                    throw new ExceptionEx("DataStorageHepler.DeleteFirstCacheBlock", "未知模式");
            }
        }

        /// <summary>
        /// Reached from ClientOfflineRecordCache.Clear, which turns an ExceptionEx from here into
        /// false.
        /// </summary>
        public static void ClearOfflineRecord()
        {
            switch (__mode)
            {
                case "File":
                    FileStorageHelper.ClearOfflineRecord();
                    break;

                case "Mdb":
                    SQLiteDBStorageHelper.ClearOfflineRecord();
                    break;

                default:
                    throw new ExceptionEx("DataStorageHepler.ClearOfflineRecord", "未知模式");
            }
        }

        public static bool CheckAuthorization(uint card, SystemTime startTime, SystemTime endTime)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.CheckAuthorization(card, startTime, endTime);

                case "Mdb":
                    return SQLiteDBStorageHelper.CheckAuthorization(card, startTime, endTime);

                default:
                    throw new ExceptionEx("DataStorageHepler.CheckAuthorization", "未知模式");
            }
        }
        /// <summary>
        /// card is forwarded by ref so that whatever the backend writes reaches
        /// ClientOfflineRecordCache's caller.
        /// </summary>
        public static bool CheckAuthorization(ref uint card, string label, string password, SystemTime startTime, SystemTime endTime)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.CheckAuthorization(ref card, label, password, startTime, endTime);

                case "Mdb":
                    return SQLiteDBStorageHelper.CheckAuthorization(ref card, label, password, startTime, endTime);

                default:
                    throw new ExceptionEx("DataStorageHepler.CheckAuthorization", "未知模式");
            }
        }

        public static bool AddOfflineRecord(uint card, string userName,
            SystemTime startTime, SystemTime endTime, uint flag)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.AddOfflineRecord(card, userName,
                        startTime, endTime, flag);

                case "Mdb":
                    return SQLiteDBStorageHelper.AddOfflineRecord(card, userName,
                        startTime, endTime, flag);

                default:
                    throw new ExceptionEx("DataStorageHepler.AddOfflineRecord", "未知模式");
            }
        }

        public static bool AddOfflineRecord(uint card, string userName, string label, string password, 
            SystemTime startTime, SystemTime endTime, uint flag)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.AddOfflineRecord(card, userName, label, password,
                        startTime, endTime, flag);

                case "Mdb":
                    return SQLiteDBStorageHelper.AddOfflineRecord(card, userName, label, password,
                        startTime, endTime, flag);

                default:
                    throw new ExceptionEx("DataStorageHepler.AddOfflineRecord", "未知模式");
            }
        }

        public static bool DeleteOfflineRecord(uint card, uint flag)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.DeleteOfflineRecord(card, flag);

                case "Mdb":
                    return SQLiteDBStorageHelper.DeleteOfflineRecord(card, flag);

                default:
                    throw new ExceptionEx("DataStorageHepler.DeleteOfflineRecord", "未知模式");
            }
        }

        /// <summary>
        /// ClientOfflineRecordCache passes the current server time here as expireTime.
        /// </summary>
        public static void ClearExpireOfflineRecord(SystemTime expireTime)
        {
            switch (__mode)
            {
                case "File":
                    FileStorageHelper.ClearExpireOfflineRecord(expireTime);
                    break;

                case "Mdb":
                    SQLiteDBStorageHelper.ClearExpireOfflineRecord(expireTime);
                    break;

                default:
                    throw new ExceptionEx("DataStorageHepler.ClearExpireOfflineRecord", "未知模式");
            }
        }

        public static bool SetLanguage(LanguageType langType)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.SetLanguage(langType);

                case "Mdb":
                    return SQLiteDBStorageHelper.SetLanguage(langType);

                default:
                    throw new ExceptionEx("DataStorageHepler.SetLanguage", "未知模式");
            }
        }

        /// <summary>
        /// May return null; LanguageTypeExtend.GetConfig treats null as the default language.
        /// </summary>
        public static string GetLanguage()
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.GetLanguage();

                case "Mdb":
                    return SQLiteDBStorageHelper.GetLanguage();

                default:
                    throw new ExceptionEx("DataStorageHepler.GetLanguage", "未知模式");
            }
        }

        /// <summary>
        /// Has no File case, so with any mode other than "Mdb" it throws ExceptionEx.
        /// </summary>
        public static bool AddBLERecord(LOGONINFO_BLE logonInfo)
        {
            switch (__mode)
            {
                case "Mdb":
                    return SQLiteDBStorageHelper.AddBLERecord(logonInfo);

                default:
                    throw new ExceptionEx("DataStorageHepler.AddBLERecord", "未知模式");
            }
        }

        /// <summary>
        /// This method and the three BLE methods after it skip the mode switch and call the SQLite
        /// helper whatever __mode holds.
        /// </summary>
        public static bool UpdateBLERecord(LOGONINFO_BLE logonInfo)
        {
                return SQLiteDBStorageHelper.UpdateBLERecord(logonInfo);
        }

        public static Int32 GetBLERecordCount()
        {
            return SQLiteDBStorageHelper.GetBLERecordCount();
        }

        public static LOGONINFO_BLE GetBLERecord(int curOpenTime)
        {
            return SQLiteDBStorageHelper.GetBLERecord(curOpenTime);
        }

        public static bool DeleteBLERecord(int openTime)
        {
            return SQLiteDBStorageHelper.DeleteBLERecord(openTime);
        }
    }
}
