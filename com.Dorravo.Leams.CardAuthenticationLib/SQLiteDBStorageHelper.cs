/*
 * Static data access to a SQLite database through DbHelperSqlite, whose shared static connection
 * string each method resets from DataStorageHepler. It covers a Config table of named binary
 * values and a Cache table used as a first-in first-out queue. It also covers an OfflineRecord
 * table of cards and labels with validity periods for offline authorization, a single-row Lang
 * table, and a BLERecord table of open and close times capped at 200 rows. Config, cache, language
 * and BLE methods pass errors on unchanged. Offline-record methods wrap them in Util.ExceptionEx
 * with a method label.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

using DataStruct = com.Dorravo.Leams.DataStruct;
using Util = com.Dorravo.Leams.Util;
using DBUtility = Maticsoft.DBUtility;
using System.Data.SQLite;
using System.Data;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class SQLiteDBStorageHelper
    {
        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="ConfigName"></param>
        /// <param name="ConfigContent"></param>
        /// <returns></returns>
        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            try
            {
                // Set on every call because DbHelperSqlite keeps one static connection string
                // shared by all callers.
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pConfigName = new SQLiteParameter("@ConfigName", DbType.String);
                pConfigName.Value = ConfigName;
                SQLiteParameter pConfigContent = new SQLiteParameter("@ConfigContent", DbType.Binary);
                pConfigContent.Value = ConfigContent;
                int result = 0;
                // Update when the name is already present, otherwise insert, so repeated saves of
                // one name go through UPDATE.
                if (DBUtility.DbHelperSqlite.Exists("SELECT COUNT(ID) AS Num FROM Config WHERE ConfigName = @ConfigName", pConfigName))
                {
                    result = DBUtility.DbHelperSqlite.ExecuteSql("UPDATE Config SET ConfigContent = @ConfigContent WHERE ConfigName = @ConfigName", pConfigContent, pConfigName);
                }
                else
                {
                    result = DBUtility.DbHelperSqlite.ExecuteSql("INSERT INTO Config (ConfigName, ConfigContent) values (@ConfigName, @ConfigContent)", pConfigName, pConfigContent);
                }

                // True when the statement reported at least one affected row.
                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取设置
        /// </summary>
        /// <param name="ConfigName"></param>
        /// <returns></returns>
        public static object GetConfig(string ConfigName)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pConfigName = new SQLiteParameter("@ConfigName", DbType.String);
                pConfigName.Value = ConfigName;
                // Returns the stored value as an object; LogonStatus.Load treats null as no saved
                // value and casts anything else to byte[].
                return DBUtility.DbHelperSqlite.GetSingle("SELECT ConfigContent FROM Config WHERE ConfigName = @ConfigName", pConfigName);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 保存缓存
        /// </summary>
        /// <param name="CmdBuffer"></param>
        /// <returns></returns>
        public static bool SetCache(byte[] CmdBuffer)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pCacheData = new SQLiteParameter("@CacheData", DbType.Binary);
                pCacheData.Value = CmdBuffer;

                // Each call appends a row. GetCache reads rows back in ID order and
                // DeleteFirstCacheBlock removes them in the same order, so the table works as a
                // queue.
                if (DBUtility.DbHelperSqlite.ExecuteSql("INSERT INTO Cache (CacheData) values (@CacheData)", pCacheData) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <returns></returns>
        public static object GetCache()
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // "limit 0,1" means offset 0 and one row, i.e. the lowest ID. The row is read but
                // not removed; DeleteFirstCacheBlock must be called afterwards, or the next call
                // returns the same entry.
                return DBUtility.DbHelperSqlite.GetSingle("SELECT CacheData FROM Cache ORDER BY ID ASC limit 0,1");
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 删除首条缓存记录
        /// </summary>
        /// <returns></returns>
        public static int DeleteFirstCacheBlock()
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // Removes only the row with the lowest ID and returns the affected count, 0 when
                // the table is empty.
                return DBUtility.DbHelperSqlite.ExecuteSql("DELETE FROM Cache WHERE ID = (SELECT ID FROM Cache ORDER BY ID ASC limit 0,1)");
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 清除离线Card
        /// </summary>
        public static void ClearOfflineRecord()
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // Removes every offline record, whatever its card, flag or period.
                DBUtility.DbHelperSqlite.ExecuteSql("DELETE FROM OfflineRecord");
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.ClearOfflineRecord()", ex.Message);
            }
        }
        /// <summary>
        /// 检查离线权限
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public static bool CheckAuthorization(uint card, DataStruct.SystemTime startTime, DataStruct.SystemTime endTime)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // A card passes when some record's period covers the whole requested window.
                // StartTime and EndTime are compared as the text SystemTime formats to, so that
                // text must sort in time order. The card goes in as a signed int, matching
                // AddOfflineRecord; for example, 4294967295 becomes -1 in both.
                return DBUtility.DbHelperSqlite.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND StartTime <= '{1}' AND EndTime >= '{2}'", (int)card, startTime, endTime));
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.CheckAuthorization()", ex.Message);
            }
        }
        /// <summary>
        /// 检查离线权限
        /// </summary>
        /// <param name="label"></param>
        /// <param name="password"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static bool CheckAuthorization(ref uint card, string label, string password, DataStruct.SystemTime startTime, DataStruct.SystemTime endTime)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pLabel = new SQLiteParameter("@UserLabel", DbType.String);
                pLabel.Value = label ?? string.Empty;
                SQLiteParameter pPassword = new SQLiteParameter("@UserPassword", DbType.String);
                pPassword.Value = password ?? string.Empty;
                // Label and password are bound as parameters, while the time bounds are formatted
                // into the text as in the card overload.
                bool pass = DBUtility.DbHelperSqlite.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE UserLabel = @UserLabel AND UserPassword = @UserPassword AND StartTime <= '{0}' AND EndTime >= '{1}'",
                    startTime, endTime), pLabel, pPassword);

                if (pass)
                {
                    // Runs the same filter again to fetch the card number; if several rows match,
                    // the query does not fix which one comes back.
                    object cardValue = DBUtility.DbHelperSqlite.GetSingle(string.Format("SELECT Card FROM OfflineRecord WHERE UserLabel = @UserLabel AND UserPassword = @UserPassword AND StartTime <= '{0}' AND EndTime >= '{1}'",
                        startTime, endTime), pLabel, pPassword);
                    // Parsing as int and casting to uint reverses the (int) cast used when the
                    // card was stored, e.g. -1 becomes 4294967295.
                    card = (uint)int.Parse(cardValue.ToString());
                }
                // card is written only when pass is true; otherwise the caller's value is kept.
                return pass;
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.CheckAuthorization()", ex.Message);
            }
        }
        /// <summary>
        /// 插入离线记录
        /// </summary>
        /// <param name="card"></param>
        /// <param name="userName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool AddOfflineRecord(uint card, string userName, DataStruct.SystemTime startTime, DataStruct.SystemTime endTime, uint flag)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pUserName = new SQLiteParameter("@UserName", DbType.String);
                pUserName.Value = userName ?? string.Empty;
                // One row per card and flag pair: an existing pair is updated, otherwise a new row
                // is inserted.
                if (DBUtility.DbHelperSqlite.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND Flag = {1}", (int)card, (int)flag)))
                {
                    DBUtility.DbHelperSqlite.ExecuteSql(string.Format("UPDATE OfflineRecord SET UserName = @UserName, StartTime = '{0}', EndTime = '{1}' WHERE Card = {2} AND Flag = {3}",
                        startTime, endTime, (int)card, (int)flag), pUserName);
                }
                else
                {
                    // This overload sets no UserLabel or UserPassword on insert and leaves them
                    // unchanged on update.
                    DBUtility.DbHelperSqlite.ExecuteSql(string.Format("INSERT INTO OfflineRecord (Card, UserName, Flag, StartTime, EndTime) values ({0}, @UserName, {1}, '{2}', '{3}')",
                        (int)card, (int)flag, startTime, endTime), pUserName);
                }
                // True whenever no exception occurred, whether or not a row changed.
                return true;
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.AddOfflineRecord()", ex.Message);
            }
        }
        /// <summary>
        /// 插入离线记录
        /// </summary>
        /// <param name="card"></param>
        /// <param name="userName"></param>
        /// <param name="label"></param>
        /// <param name="password"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool AddOfflineRecord(uint card, string userName, string label, string password, DataStruct.SystemTime startTime, DataStruct.SystemTime endTime, uint flag)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pUserName = new SQLiteParameter("@UserName", DbType.String);
                pUserName.Value = userName ?? string.Empty;
                SQLiteParameter pLabel = new SQLiteParameter("@UserLabel", DbType.String);
                pLabel.Value = label ?? string.Empty;
                SQLiteParameter pPassword = new SQLiteParameter("@UserPassword", DbType.String);
                pPassword.Value = password ?? string.Empty;
                // Same card-and-flag key as the other overload, but this one also writes the label
                // and password used by the label overload of CheckAuthorization.
                if (DBUtility.DbHelperSqlite.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND Flag = {1}", (int)card, (int)flag)))
                {
                    DBUtility.DbHelperSqlite.ExecuteSql(string.Format("UPDATE OfflineRecord SET UserName = @UserName, UserLabel = @UserLabel, UserPassword = @UserPassword, StartTime = '{0}', EndTime = '{1}' WHERE Card = {2} AND Flag = {3}",
                        startTime, endTime, (int)card, (int)flag), pUserName, pLabel, pPassword);
                }
                else
                {
                    DBUtility.DbHelperSqlite.ExecuteSql(string.Format("INSERT INTO OfflineRecord (Card, UserName, UserLabel, UserPassword, Flag, StartTime, EndTime) values ({0}, @UserName, @UserLabel, @UserPassword, {1}, '{2}', '{3}')",
                        (int)card, (int)flag, startTime, endTime), pUserName, pLabel, pPassword);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.AddOfflineRecord()", ex.Message);
            }
        }
        /// <summary>
        /// 删除某级离线用户
        /// </summary>
        /// <param name="card"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool DeleteOfflineRecord(uint card, uint flag)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // Removes only this card's row at this flag; rows for other flags remain. The
                // method returns true even when nothing matched.
                DBUtility.DbHelperSqlite.ExecuteSql(string.Format("DELETE FROM OfflineRecord WHERE Card = {0} AND Flag = {1}", (int)card, (int)flag));
                return true;
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.DeleteOfflineRecord()", ex.Message);
            }
        }
        /// <summary>
        /// 删除过期离线记录
        /// </summary>
        /// <param name="expireTime"></param>
        public static void ClearExpireOfflineRecord(DataStruct.SystemTime expireTime)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // Deletes records whose end is at or before the given time, using the same text
                // comparison as CheckAuthorization.
                DBUtility.DbHelperSqlite.ExecuteSql(string.Format("DELETE FROM OfflineRecord WHERE EndTime <= '{0}'", expireTime));
            }
            catch (System.Exception ex)
            {
                throw new Util.ExceptionEx("MDBStorageHelper.ClearExpireOfflineRecord()", ex.Message);
            }
        }

        /// <summary>
        /// 保存语言
        /// </summary>
        /// <param name="langType"></param>
        /// <returns></returns>
        public static bool SetLanguage(LanguageType langType)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter pLangType = new SQLiteParameter("@LangType", DbType.String);
                // Stored as the name from LanguageTypeExtend.ToName, so GetLanguage returns that
                // name, not the enum value.
                pLangType.Value = LanguageTypeExtend.ToName(langType);
                int result = 0;
                // Lang is kept as a single row: if any row exists, the UPDATE without a WHERE
                // clause overwrites it; otherwise one row is inserted.
                if (DBUtility.DbHelperSqlite.Exists("SELECT COUNT(ID) AS Num FROM Lang"))
                {
                    result = DBUtility.DbHelperSqlite.ExecuteSql("UPDATE Lang SET LangType = @LangType", pLangType);
                }
                else
                {
                    result = DBUtility.DbHelperSqlite.ExecuteSql("INSERT INTO Lang (LangType) values (@LangType)", pLangType);
                }

                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取语言
        /// </summary>
        /// <returns></returns>
        public static string GetLanguage()
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                // Returns the name SetLanguage wrote; a null from GetSingle passes through the
                // cast as null.
                return (string)DBUtility.DbHelperSqlite.GetSingle("SELECT LangType FROM Lang");
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        #region 蓝牙离线校时相关

        /// <summary>
        /// 插入离线记录
        /// </summary>
        /// <param name="logonInfo"></param>
        /// <returns></returns>
        public static bool AddBLERecord(DataStruct.SoftAC.LOGONINFO_BLE logonInfo)
        {
            bool retValue = false;
            try
            {
                // Cap on stored rows; after each insert the oldest surplus is deleted.
                int _cntMax = 200;
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;

                SQLiteParameter[] parameters = new SQLiteParameter[3];            

                // The uint fields are stored through int casts; GetBLERecord reverses them when
                // reading.
                parameters[0] = new SQLiteParameter("@OpenTime", (int)logonInfo.Opentime);
                parameters[1] = new SQLiteParameter("@UserId", (int)logonInfo.Userid);
                parameters[2] = new SQLiteParameter("@CloseTime", (int)logonInfo.CloseTime);

                // The result reflects only the insert; the trim below does not change it.
                retValue = DBUtility.DbHelperSqlite.ExecuteSql("INSERT INTO BLERecord (OpenTime,UserID, CloseTime) values (@OpenTime,@UserId,@CloseTime)", parameters) > 0;

                int count = Convert.ToInt32(DBUtility.DbHelperSqlite.GetSingle("select count(1) from  BLERecord"));
                if (count > _cntMax)
                {
                    // The inner query takes the count - 200 oldest OpenTime values, and the outer
                    // delete removes every row up to the largest of them. For example, 203 rows
                    // gives limit 3, deleting up to the third-oldest OpenTime. Rows tied at that
                    // boundary are all removed, so the table can end below 200.
                    DBUtility.DbHelperSqlite.ExecuteSql(string.Format("delete from  BLERecord where opentime <= (\r\nselect max(opentime) from (\r\nselect  opentime  from    BLERecord    order by opentime asc    limit {0}\r\n)  a)", count - _cntMax));

                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return retValue;
        }

        /// <summary>
        /// 更新离线记录
        /// </summary>
        /// <param name="logonInfo"></param>
        /// <returns></returns>
        public static bool UpdateBLERecord(DataStruct.SoftAC.LOGONINFO_BLE logonInfo)
        {
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;
                SQLiteParameter[] parameters = new SQLiteParameter[3];

                parameters[0] = new SQLiteParameter("@OpenTime", (int)logonInfo.Opentime);
                parameters[1] = new SQLiteParameter("@UserId", (int)logonInfo.Userid);
                parameters[2] = new SQLiteParameter("@CloseTime", (int)logonInfo.CloseTime);

                // Sets CloseTime on the record matching both OpenTime and user; false when no such
                // record exists.
                if (DBUtility.DbHelperSqlite.ExecuteSql(@"update BLERecord set CloseTime=@CloseTime where OpenTime=@OpenTime and UserID=@UserId", parameters) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 获取离线记录数
        /// </summary>
        /// <returns></returns> 
        public static int GetBLERecordCount()
        {
            try
            {

                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;

                var o = DBUtility.DbHelperSqlite.GetSingle("select count(1) from  BLERecord");
                // A null result is treated as an empty table and returns 0.
                if (o != null)
                {
                    return Convert.ToInt32(o);
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return 0;
        }


        /// <summary>
        /// 获取离线记录
        /// </summary>
        /// <param name="curOpenTime"></param>
        /// <returns></returns>
        public static DataStruct.SoftAC.LOGONINFO_BLE GetBLERecord(int curOpenTime)
        {
            DataStruct.SoftAC.LOGONINFO_BLE retValue = new DataStruct.SoftAC.LOGONINFO_BLE();
            try
            {
                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;   
          
                // Takes the record with the newest OpenTime, skipping any whose OpenTime equals
                // curOpenTime; the value is concatenated into the text as an integer.
                DataSet ds = DBUtility.DbHelperSqlite.Query("select OpenTime,UserID, CloseTime from BLERecord where OpenTime != " + curOpenTime + " order by openTime desc limit 1");

                // With no such row, the object is returned with the field values it had after
                // construction.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The (int) unboxing needs each column to arrive as a 32-bit int, and
                    // Convert.ToUInt32 throws OverflowException for a negative stored value.
                    retValue.Opentime = Convert.ToUInt32((int)ds.Tables[0].Rows[0]["OpenTime"]);
                    retValue.Userid = Convert.ToUInt32((int)ds.Tables[0].Rows[0]["UserID"]);
                    retValue.CloseTime = Convert.ToUInt32((int)ds.Tables[0].Rows[0]["CloseTime"]);
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return retValue;

        }

        /// <summary>
        /// 删除离线记录
        /// </summary>
        /// <param name="openTime"></param>
        /// <returns></returns>
        public static bool DeleteBLERecord(int openTime)
        {
            try
            {

                DBUtility.DbHelperSqlite.connectionString = DataStorageHepler.connectionString;

                // Deletes every record with this OpenTime, whatever the user, and returns true
                // even if none matched.
                DBUtility.DbHelperSqlite.ExecuteSql("delete from BLERecord where OpenTime = " + openTime);

                return true;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
