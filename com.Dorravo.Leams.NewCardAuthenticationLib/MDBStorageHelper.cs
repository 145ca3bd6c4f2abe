/*
 * Carries out the storage operations against an OLE DB database through the static DbHelperOleDb
 * helper, using four tables: Config for named binary values, Cache as an ID-ordered queue of byte
 * blocks, OfflineRecord for offline authorization grants, and Lang for the language setting. Every
 * method first copies DataStorageHepler.connectionString into the helper's static
 * connectionString, so each call uses the latest value. Config and language writes check for an
 * existing row and then update or insert; cache reads and deletes take the lowest ID. Times are
 * written into the SQL text between # delimiters, the Access date literal form, while names,
 * labels, passwords and binary content go through OleDbParameter objects.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;

using Maticsoft.DBUtility;

using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 这里进行数据库相关的增、删、改、查操作。
    /// </summary>
	public class MDBStorageHelper
	{
        /// <summary>
        /// 保存参数信息。
        /// </summary>
        /// <param name="ConfigName">参数关键字。</param>
        /// <param name="ConfigContent">参数内容。</param>
        /// <returns>返回保存的结果，true表保存成功。</returns>
        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            try
            {
                // The helper's connection string is static, so it is refreshed here on each call,
                // as in every method below.
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraConfigName = new OleDbParameter("@ConfigName", OleDbType.VarChar);
                paraConfigName.Value = ConfigName;
                OleDbParameter paraConfigContent = new OleDbParameter("@ConfigContent", OleDbType.Binary);
                paraConfigContent.Value = ConfigContent;

                int iRet = 0;

                // 为了和File文件系统兼容，只设置一个版本
                if (DbHelperOleDb.Exists("SELECT COUNT(ID) AS Num FROM Config WHERE ConfigName = @ConfigName", paraConfigName))
                {
                    // OLE DB binds parameters by position rather than by name, so content is
                    // passed before name to match their order in this UPDATE.
                    iRet = DbHelperOleDb.ExecuteSql("UPDATE Config SET ConfigContent = @ConfigContent WHERE ConfigName = @ConfigName", paraConfigContent, paraConfigName);
                }
                else
                {
                    // In the INSERT the name comes before the content, so the parameters are
                    // passed in that order instead.
                    iRet = DbHelperOleDb.ExecuteSql("INSERT INTO Config (ConfigName, ConfigContent) values (@ConfigName, @ConfigContent)", paraConfigName, paraConfigContent);
                }
                // A write that affects no row returns false rather than throwing.
                if (iRet > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取参数信息。
        /// </summary>
        /// <param name="ConfigName">参数关键字。</param>
        /// <returns>查询的参数结果,null表没有该参数值</returns>
        public static object GetConfig(string ConfigName)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraConfigName = new OleDbParameter("@ConfigName", OleDbType.VarChar);
                paraConfigName.Value = ConfigName;

                // Returns the scalar ConfigContent of the matching row as GetSingle yields it;
                // callers cast a non-null result to byte[].
                return DbHelperOleDb.GetSingle("SELECT ConfigContent FROM Config WHERE ConfigName = @ConfigName", paraConfigName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 保存记录在本机的缓存的数据。
        /// </summary>
        /// <param name="CmdBuffer">数据。</param>
        /// <returns>返回保存的结果，true表保存成功。</returns>
        public static bool SetCache(byte[] CmdBuffer)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraCacheData = new OleDbParameter("@CacheData", OleDbType.Binary);
                paraCacheData.Value = CmdBuffer;

                // ID is not supplied; first-in first-out order depends on the database giving
                // later rows larger IDs, because GetCache and DeleteFirstCacheBlock both take the
                // lowest ID.
                int iRet = DbHelperOleDb.ExecuteSql("INSERT INTO Cache (CacheData) values (@CacheData)", paraCacheData);
                if (iRet > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取记录在本机的缓存的数据。
        /// </summary>
        /// <returns>返回读取的数据。</returns>
        public static object GetCache()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // TOP 1 with ORDER BY ID ASC picks the oldest entry, matching the first Cache
                // element in file mode.
                return DbHelperOleDb.GetSingle("SELECT TOP 1 CacheData FROM Cache ORDER BY ID ASC");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除记录在本机中的第一条缓存数据。
        /// </summary>
        /// <returns>返回删除数量1或0。</returns>
        public static int DeleteFirstCacheBlock()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // The subquery picks the lowest ID, the same entry GetCache returns; on an empty
                // table it yields no row, so nothing is deleted and 0 is returned.
                return DbHelperOleDb.ExecuteSql("DELETE FROM Cache WHERE ID = (SELECT TOP 1 ID FROM Cache ORDER BY ID ASC)");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void ClearOfflineRecord()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // Removes all offline records unconditionally; a failure is rethrown as
                // ExceptionEx carrying the provider message.
                DbHelperOleDb.ExecuteSql("DELETE FROM OfflineRecord");
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.ClearOfflineRecord()", ex.Message);
            }
        }

        public static bool CheckAuthorization(uint card, SystemTime startTime, SystemTime endTime)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // Containment test: a grant stored from 08:00 to 18:00 accepts a request from
                // 09:00 to 17:00 but rejects 07:00 to 17:00, which starts before it. card is cast
                // to int, so 4294967295 is written as -1, the same form the Add methods store.
                return DbHelperOleDb.Exists(String.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND StartTime <= #{1}# AND EndTime >= #{2}#",
                    (int)card, startTime, endTime));
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.CheckAuthorization()", ex.Message);
            }
        }

        public static bool CheckAuthorization(ref uint card, string label, string password, SystemTime startTime, SystemTime endTime)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraLabel = new OleDbParameter("@UserLabel", OleDbType.VarChar);
                paraLabel.Value = label ?? String.Empty;
                OleDbParameter paraPassword = new OleDbParameter("@UserPassword", OleDbType.VarChar);
                paraPassword.Value = password ?? String.Empty;

                bool success = false;
                // The same containment test, matched by label and password instead of card, with
                // the two parameters passed in the order their placeholders appear.
                success = DbHelperOleDb.Exists(String.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE UserLabel = @UserLabel AND UserPassword = @UserPassword AND StartTime <= #{0}# AND EndTime >= #{1}#",
                    startTime, endTime), paraLabel, paraPassword);
                if (success)
                {
                    // Runs the query again to fetch Card; if several records match, the value
                    // GetSingle returns is used.
                    object obj = DbHelperOleDb.GetSingle(String.Format("SELECT Card FROM OfflineRecord WHERE UserLabel = @UserLabel AND UserPassword = @UserPassword AND StartTime <= #{0}# AND EndTime >= #{1}#",
                        startTime, endTime), paraLabel, paraPassword);
                    // Card was stored as a signed int, so parsing as int and casting to uint
                    // restores it: stored -1 becomes 4294967295.
                    card = (uint)int.Parse(obj.ToString());
                }
                return success;
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.CheckAuthorization()", ex.Message);
            }
        }

        public static bool AddOfflineRecord(uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraUserName = new OleDbParameter("@UserName", OleDbType.VarChar);
                paraUserName.Value = userName ?? String.Empty;

                // Card and Flag together identify a record: a match is updated, otherwise a row is
                // inserted, so a second call for the same pair updates rather than adds.
                if (DbHelperOleDb.Exists(String.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND Flag = {1}",
                    (int)card, (int)flag)))
                {
                    // UserName is the only placeholder; times, card and flag are formatted into
                    // the SQL text.
                    DbHelperOleDb.ExecuteSql(String.Format("UPDATE OfflineRecord SET UserName = @UserName, StartTime = #{0}#, EndTime = #{1}# WHERE Card = {2} AND Flag = {3}",
                        startTime.ToString(), endTime.ToString(), (int)card, (int)flag), paraUserName);
                }
                else
                {
                    DbHelperOleDb.ExecuteSql(String.Format("INSERT INTO OfflineRecord (Card, UserName, Flag, StartTime, EndTime) values ({0}, @UserName, {1}, #{2}#, #{3}#)",
                        (int)card, (int)flag, startTime.ToString(), endTime.ToString()), paraUserName);
                }
                // True follows either statement whatever the affected-row count; database errors
                // surface as ExceptionEx.
                return true;
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.AddOfflineRecord()", ex.Message);
            }
        }

        public static bool AddOfflineRecord(uint card, string userName, string label, string password, SystemTime startTime, SystemTime endTime, uint flag)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraUserName = new OleDbParameter("@UserName", OleDbType.VarChar);
                paraUserName.Value = userName ?? String.Empty;
                OleDbParameter paraLabel = new OleDbParameter("@UserLabel", OleDbType.VarChar);
                paraLabel.Value = label ?? String.Empty;
                OleDbParameter paraPassword = new OleDbParameter("@UserPassword", OleDbType.VarChar);
                paraPassword.Value = password ?? String.Empty;

                if (DbHelperOleDb.Exists(String.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND Flag = {1}",
                    (int)card, (int)flag)))
                {
                    // Label and password are overwritten with the name and times, so the latest
                    // call decides which credentials the ref-card CheckAuthorization matches.
                    DbHelperOleDb.ExecuteSql(String.Format("UPDATE OfflineRecord SET UserName = @UserName, UserLabel = @UserLabel, UserPassword = @UserPassword, StartTime = #{0}#, EndTime = #{1}# WHERE Card = {2} AND Flag = {3}",
                        startTime.ToString(), endTime.ToString(), (int)card, (int)flag), paraUserName, paraLabel, paraPassword);
                }
                else
                {
                    // Parameters are passed as UserName, UserLabel, UserPassword, the order their
                    // placeholders appear in this INSERT.
                    DbHelperOleDb.ExecuteSql(String.Format("INSERT INTO OfflineRecord (Card, UserName, UserLabel, UserPassword, Flag, StartTime, EndTime) values ({0}, @UserName, @UserLabel, @UserPassword, {1}, #{2}#, #{3}#)",
                        (int)card, (int)flag, startTime.ToString(), endTime.ToString()), paraUserName, paraLabel, paraPassword);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.AddOfflineRecord()", ex.Message);
            }
        }

        public static bool DeleteOfflineRecord(uint card, uint flag)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // Deletes every row for the pair and returns true even when none existed.
                DbHelperOleDb.ExecuteSql(String.Format("DELETE FROM OfflineRecord WHERE Card = {0} AND Flag = {1}",
                    (int)card, (int)flag));
                return true;
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.DeleteOfflineRecord()", ex.Message);
            }
        }

        public static void ClearExpireOfflineRecord(SystemTime expireTime)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // A record whose EndTime equals expireTime is removed as well.
                DbHelperOleDb.ExecuteSql(String.Format("DELETE FROM OfflineRecord WHERE EndTime <= #{0}#", expireTime.ToString()));
            }
            catch (Exception ex)
            {
                throw new ExceptionEx("MDBStorageHelper.ClearExpireOfflineRecord()", ex.Message);
            }
        }

        /// <summary>
        /// 保存语言配置配置项。
        /// </summary>
        /// <param name="langType">使用中的语言类型。</param>
        /// <returns>true表成功，false表失败。</returns>
        public static bool SetLanguage(LanguageType langType)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                OleDbParameter paraLangType = new OleDbParameter("@LangType", OleDbType.VarChar);
                paraLangType.Value = langType.ToName();

                int iRet = 0;

                // 为了和File文件系统兼容，只设置一个版本
                if (DbHelperOleDb.Exists("SELECT COUNT(ID) AS Num FROM Lang"))
                {
                    // With no WHERE clause, this UPDATE rewrites every row of Lang whenever any
                    // row exists; otherwise one row is inserted.
                    iRet = DbHelperOleDb.ExecuteSql("UPDATE Lang SET LangType = @LangType", paraLangType);
                }
                else
                {
                    iRet = DbHelperOleDb.ExecuteSql("INSERT INTO Lang (LangType) values (@LangType)", paraLangType);
                }
                if (iRet > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取语言配置配置项。
        /// </summary>
        /// <returns>null表失败。</returns>
        public static string GetLanguage()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                // GetSingle runs an unfiltered query, and its value is cast to string, so LangType
                // must hold text.
                return (string)DbHelperOleDb.GetSingle("SELECT LangType FROM Lang");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
	}
}
