/*
 * Routes every persistence request of the library to one of two back ends: FileStorageHelper,
 * which keeps data in an XML file at fileString, or MDBStorageHelper, which uses an OLE DB
 * database at connectionString. Each public method switches on the readonly __mode constant, which
 * holds "Mdb", so as written only the database branch runs. The two public static path fields are
 * shared state that the back ends read on every call, so a caller must assign the one for the
 * active mode before the first storage call. Return values and exceptions from the chosen back end
 * pass through unchanged.
 */
using System.IO;
using System.Data.SqlClient;

using Maticsoft.DBUtility;

using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// All members are static; configuration reaches the back ends only through the two public
    /// static fields below.
    /// </summary>
    public class DataStorageHepler
    {
        /// <summary>
        /// 模式常量。
        /// 由于本程序中没有提供文件与数据库切换的方法，为了简洁，在此使用常量。
        /// </summary>
        private static readonly string __mode = "Mdb";
        /// <summary>
        /// Mdb模式时的数据库连接字符串。
        /// </summary>
        public static string connectionString;
        /// <summary>
        /// File模式时的本地文件目录。
        /// </summary>
        public static string fileString;

        /// <summary>
        /// 保存参数信息。
        /// </summary>
        /// <param name="ConfigName">参数关键字。</param>
        /// <param name="ConfigContent">参数内容。</param>
        /// <returns>返回保存的结果，true表保存成功，false表工作失败。</returns>
        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            // Every method repeats this string switch, so adding a back end means adding a case in
            // each method of this class.
            switch (__mode)
            {
                case "File":
                    // The file back end stores the bytes as Base64 text in an XML attribute and
                    // either returns true or throws.
                    return FileStorageHelper.SetConfig(ConfigName, ConfigContent);
                case "Mdb":
                    // The database back end updates the row with this name if one exists,
                    // otherwise inserts one, and returns false when no row was affected.
                    return MDBStorageHelper.SetConfig(ConfigName, ConfigContent);
                default:
                    // Reached only if __mode holds a value with no case; the first argument names
                    // the entry point that failed.
                    throw new ExceptionEx("DataStorageHepler.SetConfig", "未知模式");
            }
        }

        /// <summary>
        /// 获取参数信息。
        /// </summary>
        /// <param name="ConfigName">关键字。</param>
        /// <returns>查询的参数结果,null表没有该参数值。</returns>
        public static object GetConfig(string ConfigName)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.GetConfig(ConfigName);
                case "Mdb":
                    // Callers such as LogonStatus.Load cast a non-null result to byte[], so each
                    // back end must hand back the raw stored bytes.
                    return MDBStorageHelper.GetConfig(ConfigName);
                default:
                    throw new ExceptionEx("DataStorageHepler.GetConfig", "未知模式");
            }
        }

        /// <summary>
        /// 保存记录在本机的缓存的数据。
        /// </summary>
        /// <param name="CmdBuffer">数据。</param>
        /// <returns>返回保存的结果，true表保存成功，false表工作失败。</returns>
        public static bool SetCache(byte[] CmdBuffer)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.SetCache(CmdBuffer);
                case "Mdb":
                    // Each call appends a new entry and keeps the earlier ones, forming a first-in
                    // first-out queue that GetCache reads and DeleteFirstCacheBlock trims.
                    return MDBStorageHelper.SetCache(CmdBuffer);
                default:
                    throw new ExceptionEx("DataStorageHepler.SetCache", "未知模式");
            }
        }

        /// <summary>
        /// 获取记录在本机的缓存的数据。
        /// </summary>
        /// <returns>查询的结果,null表没有缓存数据。</returns>
        public static object GetCache()
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.GetCache();
                case "Mdb":
                    // Returns the oldest entry without removing it, so an entry stays queued until
                    // DeleteFirstCacheBlock is called after it has been handled.
                    return MDBStorageHelper.GetCache();
                default:
                    throw new ExceptionEx("DataStorageHepler.GetCache", "未知模式");
            }
        }

        /// <summary>
        /// 删除记录在本机中的第一条缓存数据。
        /// </summary>
        /// <returns>返回删除的结果。</returns>
        public static int DeleteFirstCacheBlock()
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.DeleteFirstCacheBlock();
                case "Mdb":
                    // The result is the count of removed entries: the file back end gives 1 or 0,
                    // the database back end gives the affected-row count from ExecuteSql.
                    return MDBStorageHelper.DeleteFirstCacheBlock();
                default:
                    throw new ExceptionEx("DataStorageHepler.DeleteFirstCacheBlock", "未知模式");
            }
        }

        /// <summary>
        /// 清除记录在本机的缓存的离线授权记录数据。
        /// </summary>
        public static void ClearOfflineRecord()
        {
            switch (__mode)
            {
                case "File":
                    FileStorageHelper.ClearOfflineRecord();
                    break;
                case "Mdb":
                    // In database mode this deletes every offline authorization record.
                    MDBStorageHelper.ClearOfflineRecord();
                    break;
                default:
                    throw new ExceptionEx("DataStorageHepler.ClearOfflineRecord", "未知模式");
            }
        }

        /// <summary>
        /// 离线授权验证，验证该编号的人员是否已有该时间段内的授权（与其他存储的记录进行判断）。
        /// </summary>
        /// <param name="card">编号。</param>
        /// <param name="startTime">授权开始时间。</param>
        /// <param name="endTime">授权结束时间。</param>
        /// <returns>true表验证成功，false表验证失败。</returns>
        public static bool CheckAuthorization(uint card, SystemTime startTime, SystemTime endTime)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.CheckAuthorization(card, startTime, endTime);
                case "Mdb":
                    // True means some stored record for this card has a StartTime no later than
                    // startTime and an EndTime no earlier than endTime, so an existing grant
                    // covers the whole requested span.
                    return MDBStorageHelper.CheckAuthorization(card, startTime, endTime);
                default:
                    throw new ExceptionEx("DataStorageHepler.CheckAuthorization", "未知模式");
            }
        }

        /// <summary>
        /// 离线授权验证。
        /// </summary>
        /// <param name="card">编号。</param>
        /// <param name="label">标签。</param>
        /// <param name="password">密码。</param>
        /// <param name="startTime">授权开始时间。</param>
        /// <param name="endTime">授权结束时间。</param>
        /// <returns>true表验证成功，false表验证失败。</returns>
        public static bool CheckAuthorization(ref uint card, string label, string password, SystemTime startTime, SystemTime endTime)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.CheckAuthorization(ref card, label, password, startTime, endTime);
                case "Mdb":
                    // The record is found by label and password instead of by card; on success
                    // card is overwritten with the card number stored in the matching record.
                    return MDBStorageHelper.CheckAuthorization(ref card, label, password, startTime, endTime);
                default:
                    throw new ExceptionEx("DataStorageHepler.CheckAuthorization", "未知模式");
            }
        }

        /// <summary>
        /// 添加离线授权缓存记录。
        /// </summary>
        /// <param name="card">编号。</param>
        /// <param name="userName">用户名。</param>
        /// <param name="startTime">授权开始时间。</param>
        /// <param name="endTime">授权结束时间。</param>
        /// <param name="flag">标志。</param>
        /// <returns>true表添加成功。</returns>
        public static bool AddOfflineRecord(uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.AddOfflineRecord(card, userName, startTime, endTime, flag);
                case "Mdb":
                    // Records are keyed by the pair card and flag: an existing record for that
                    // pair gets the new name and times, otherwise a new record is added.
                    return MDBStorageHelper.AddOfflineRecord(card, userName, startTime, endTime, flag);
                default:
                    throw new ExceptionEx("DataStorageHepler.AddOfflineRecord", "未知模式");
            }
        }

        /// <summary>
        /// 添加离线授权缓存记录。
        /// </summary>
        /// <param name="card">编号。</param>
        /// <param name="userName">用户名。</param>
        /// <param name="label">标签。</param>
        /// <param name="password">密码</param>
        /// <param name="startTime">授权开始时间。</param>
        /// <param name="endTime">授权结束时间。</param>
        /// <param name="flag">标志。</param>
        /// <returns>true表添加成功。</returns>
        public static bool AddOfflineRecord(uint card, string userName, string label, string password, SystemTime startTime, SystemTime endTime, uint flag)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.AddOfflineRecord(card, userName, label, password, startTime, endTime, flag);
                case "Mdb":
                    // Same card-and-flag upsert as the shorter overload, but also stores the label
                    // and password that the ref-card CheckAuthorization overload searches by.
                    return MDBStorageHelper.AddOfflineRecord(card, userName, label, password, startTime, endTime, flag);
                default:
                    throw new ExceptionEx("DataStorageHepler.AddOfflineRecord", "未知模式");
            }
        }

        /// <summary>
        /// 删除离线授权缓存记录。
        /// </summary>
        /// <param name="card">编号。</param>
        /// <param name="flag">标志。</param>
        /// <returns>true表删除成功。</returns>
        public static bool DeleteOfflineRecord(uint card, uint flag)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.DeleteOfflineRecord(card, flag);
                case "Mdb":
                    // Removes every record matching both card and flag; in database mode true is
                    // returned however many rows were deleted.
                    return MDBStorageHelper.DeleteOfflineRecord(card, flag);
                default:
                    throw new ExceptionEx("DataStorageHepler.DeleteOfflineRecord", "未知模式");
            }
        }

        /// <summary>
        /// 删除过期的离线授权缓存记录。
        /// </summary>
        /// <param name="expireTime">过期时间。</param>
        public static void ClearExpireOfflineRecord(SystemTime expireTime)
        {
            switch (__mode)
            {
                case "File":
                    FileStorageHelper.ClearExpireOfflineRecord(expireTime);
                    break;
                case "Mdb":
                    // expireTime is an inclusive cutoff compared with each record's EndTime, not
                    // its StartTime, so a record that has started but not yet ended is kept.
                    MDBStorageHelper.ClearExpireOfflineRecord(expireTime);
                    break;
                default:
                    throw new ExceptionEx("DataStorageHepler.ClearExpireOfflineRecord", "未知模式");
            }
        }

        /// <summary>
        /// 保存语言配置配置项。
        /// </summary>
        /// <param name="langType">语言。</param>
        /// <returns>true表成功，false表失败。</returns>
        public static bool SetLanguage(LanguageType langType)
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.SetLanguage(langType);
                case "Mdb":
                    // The language is stored as its culture-style name from LanguageType.ToName,
                    // for example zh-CN, and read back as that string by GetLanguage.
                    return MDBStorageHelper.SetLanguage(langType);
                default:
                    throw new ExceptionEx("DataStorageHepler.SetLanguage", "未知模式");
            }
        }

        /// <summary>
        /// 获取语言配置配置项。
        /// </summary>
        /// <returns>null表失败。</returns>
        public static string GetLanguage()
        {
            switch (__mode)
            {
                case "File":
                    return FileStorageHelper.GetLanguage();
                case "Mdb":
                    // Returns the raw stored name; LanguageTypeExtend.GetConfig converts it back
                    // to the enum and falls back to zh_CN.
                    return MDBStorageHelper.GetLanguage();
                default:
                    throw new ExceptionEx("DataStorageHepler.GetLanguage", "未知模式");
            }
        }
    }
}
