/*
 * Static helpers that read and write an OLE DB database through DbHelperOleDb, using the Config,
 * Cache, OfflineRecord and Lang tables. Each method first copies
 * DataStorageHepler.connectionString into the shared static DbHelperOleDb.connectionString, so
 * every call uses the current setting. Config and Lang are written by checking for a row and then
 * updating or inserting. Cache acts as a first-in, first-out queue of binary blocks ordered by ID.
 * OfflineRecord holds access grants with a validity window, keyed by Card and Flag. Some methods
 * rethrow the caught exception; the OfflineRecord ones wrap its message in ExceptionEx with the
 * method name.
 */
using System;
using System.Data.OleDb;
using Maticsoft.DBUtility;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class MDBStorageHelper
    {
        /// <summary>
        /// Returns true when the update or insert reports at least one affected row.
        /// </summary>
        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@ConfigName", OleDbType.VarChar),
					new OleDbParameter("@ConfigContent", OleDbType.Binary)
                    };
                parameters[0].Value = ConfigName;
                parameters[1].Value = ConfigContent;

                int iRet = 0;
                string strsql;
                
                if (DbHelperOleDb.Exists("SELECT COUNT(ID) AS Num FROM Config WHERE ConfigName = @ConfigName", new OleDbParameter[] { parameters[0] }))
                {
                    strsql = "UPDATE Config SET ConfigContent = @ConfigContent WHERE ConfigName = @ConfigName";
                    // The parameters are passed as content then name because OLE DB binds
                    // parameters by position, not by name, and the UPDATE text uses @ConfigContent
                    // before @ConfigName.
                    iRet = DbHelperOleDb.ExecuteSql(strsql, new OleDbParameter[] { parameters[1], parameters[0] });
                }
                else
                {
                    strsql = "INSERT INTO Config (ConfigName, ConfigContent) values (@ConfigName, @ConfigContent)";
                    // Here the array's own order, name then content, matches the INSERT column
                    // order.
                    iRet = DbHelperOleDb.ExecuteSql(strsql, parameters);
                }
                if (iRet > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the stored ConfigContent as an object; callers such as UsingInfo.Load check it
        /// for null and cast it to byte[].
        /// </summary>
        public static object GetConfig(string ConfigName)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@ConfigName", OleDbType.VarChar)
                    };
                parameters[0].Value = ConfigName;

                return DbHelperOleDb.GetSingle("SELECT ConfigContent FROM Config WHERE ConfigName = @ConfigName", parameters);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Appends a block. Ascending ID gives arrival order, which GetCache and
        /// DeleteFirstCacheBlock rely on to find the oldest block.
        /// </summary>
        public static bool SetCache(byte[] CmdBuffer)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@CacheData", OleDbType.Binary)
                    };
                parameters[0].Value = CmdBuffer;
                int iRet = DbHelperOleDb.ExecuteSql("INSERT INTO Cache (CacheData) values (@CacheData)", parameters);
                if (iRet > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reads the oldest block without removing it. Calling DeleteFirstCacheBlock next takes
        /// that same block off the queue.
        /// </summary>
        public static object GetCache()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                return DbHelperOleDb.GetSingle("SELECT TOP 1 CacheData FROM Cache ORDER BY ID ASC");
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes the row with the smallest ID, which is the block GetCache returns.
        /// </summary>
        public static int DeleteFirstCacheBlock()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                return DbHelperOleDb.ExecuteSql(
                    "DELETE FROM Cache WHERE ID = (SELECT TOP 1 ID FROM Cache ORDER BY ID ASC)");
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Removes every grant, with and without label and password.
        /// </summary>
        public static void ClearOfflineRecord()
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;                
                DbHelperOleDb.ExecuteSql("DELETE FROM OfflineRecord");
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.ClearOfflineRecord()", e.Message);
            }
        }

        /// <summary>
        /// True when a record for the card covers the requested window: its StartTime is at or
        /// before startTime and its EndTime is at or after endTime. The card is cast to int, as
        /// AddOfflineRecord writes it, so 4294967295 is looked up as -1. Dates go into the SQL text
        /// as #...# literals, so their form comes from SystemTime.ToString.
        /// </summary>
        public static bool CheckAuthorization(uint card, SystemTime startTime, SystemTime endTime)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                return DbHelperOleDb.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND StartTime <= #{1}# AND EndTime >= #{2}#", (int)card, startTime, endTime));
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.CheckAuthorization()", e.Message);
            }
        }
        /// <summary>
        /// Matches on label and password instead of card. On a match it overwrites card, through
        /// ref, with the Card stored on that record. Null label or password is treated as an empty
        /// string.
        /// </summary>
        public static bool CheckAuthorization(ref uint card, string label, string password, SystemTime startTime, SystemTime endTime)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@UserLabel", OleDbType.VarChar),
					new OleDbParameter("@UserPassword", OleDbType.VarChar)
                    };
                parameters[0].Value = label ?? string.Empty;
                parameters[1].Value = password ?? string.Empty;

                bool iRet = DbHelperOleDb.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE UserLabel = @UserLabel AND UserPassword = @UserPassword AND StartTime <= #{0}# AND EndTime >= #{1}#", startTime, endTime), parameters);
                if (iRet)//下载权限.mdb网素里能否查找到对应的账号信息
                {
                    //需要纠正card卡号。
                    //否则将网素的账户权限卡号，当做正常的卡权限操作，导致系统错乱。
                    //用户名与uid一对一映射，只需要保证
                    object obj = DbHelperOleDb.GetSingle(string.Format("SELECT Card FROM OfflineRecord WHERE UserLabel = @UserLabel AND UserPassword = @UserPassword AND StartTime <= #{0}# AND EndTime >= #{1}#", startTime, endTime), parameters);
                    // Parsing as int and then casting to uint restores the unsigned value that was
                    // stored through an int cast. Example: a stored -1 comes back as 4294967295.
                    card = (uint)int.Parse(obj.ToString());
                }
                return iRet;
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.CheckAuthorization()", e.Message);
            }
        }
        /// <summary>
        /// Updates or inserts one grant keyed by Card and Flag. Only userName is bound as a
        /// parameter; the other values are formatted into the SQL text. Returns true whenever no
        /// exception occurs.
        /// </summary>
        public static bool AddOfflineRecord(uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@UserName", OleDbType.VarChar)
                    };
                parameters[0].Value = userName ?? string.Empty;

                if (DbHelperOleDb.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND Flag = {1}", (int)card, (int)flag)))
                {
                    DbHelperOleDb.ExecuteSql(string.Format("UPDATE OfflineRecord SET UserName = @UserName, StartTime = #{0}#, EndTime = #{1}# WHERE Card = {2} AND Flag = {3}", startTime, endTime, (int)card, (int)flag), parameters);
                }
                else
                {
                    DbHelperOleDb.ExecuteSql(string.Format("INSERT INTO OfflineRecord (Card, UserName, Flag, StartTime, EndTime) values ({0}, @UserName, {1}, #{2}#, #{3}#)", (int)card, (int)flag, startTime, endTime), parameters);
                }

                return true;
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.AddOfflineRecord()", e.Message);
            }
        }
        /// <summary>
        /// Same as the other overload, but it also writes label and password. The parameter order
        /// UserName, UserLabel, UserPassword matches the placeholder order in both the UPDATE and
        /// the INSERT, which OLE DB positional binding requires.
        /// </summary>
        public static bool AddOfflineRecord(uint card, string userName, string label, string password, SystemTime startTime, SystemTime endTime, uint flag)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@UserName", OleDbType.VarChar),
					new OleDbParameter("@UserLabel", OleDbType.VarChar),
					new OleDbParameter("@UserPassword", OleDbType.VarChar)
                    };
                parameters[0].Value = userName ?? string.Empty;
                parameters[1].Value = label ?? string.Empty;
                parameters[2].Value = password ?? string.Empty;

                if (DbHelperOleDb.Exists(string.Format("SELECT COUNT(ID) FROM OfflineRecord WHERE Card = {0} AND Flag = {1}", (int)card, (int)flag)))
                {
                    DbHelperOleDb.ExecuteSql(string.Format("UPDATE OfflineRecord SET UserName = @UserName, UserLabel = @UserLabel, UserPassword = @UserPassword, StartTime = #{0}#, EndTime = #{1}# WHERE Card = {2} AND Flag = {3}", startTime, endTime, (int)card, (int)flag), parameters);
                }
                else
                {
                    DbHelperOleDb.ExecuteSql(string.Format("INSERT INTO OfflineRecord (Card, UserName, UserLabel, UserPassword, Flag, StartTime, EndTime) values ({0}, @UserName, @UserLabel, @UserPassword, {1}, #{2}#, #{3}#)", (int)card, (int)flag, startTime, endTime), parameters);
                }

                return true;
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.AddOfflineRecord()", e.Message);
            }
        }

        /// <summary>
        /// Returns true whether or not a row matched.
        /// </summary>
        public static bool DeleteOfflineRecord(uint card, uint flag)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                DbHelperOleDb.ExecuteSql(String.Format("DELETE FROM OfflineRecord WHERE Card = {0} AND Flag = {1}", (int)card, (int)flag));
                return true;
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.DeleteOfflineRecord()", e.Message);
            }
        }

        /// <summary>
        /// Deletes every record whose EndTime is at or before expireTime, including records that
        /// end exactly at that time.
        /// </summary>
        public static void ClearExpireOfflineRecord(SystemTime expireTime)
        {
            try
            {
                DbHelperOleDb.connectionString = DataStorageHepler.connectionString;
                DbHelperOleDb.ExecuteSql(String.Format("DELETE FROM OfflineRecord WHERE EndTime <= #{0}#", expireTime));
            }
            catch (System.Exception e)
            {
                throw new ExceptionEx("MDBStorageHelper.ClearExpireOfflineRecord()", e.Message);
            }
        }

        /// <summary>
        /// Lang holds a single setting. The UPDATE has no WHERE clause, so it rewrites every row;
        /// the INSERT runs only when the table is empty. The stored value is langType.ToName().
        /// </summary>
        public static bool SetLanguage(LanguageType langType)
        {
            try
            {
                Maticsoft.DBUtility.DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                OleDbParameter[] parameters = {
					new OleDbParameter("@LangType", OleDbType.VarChar)
                    };
                parameters[0].Value = langType.ToName();

                int iRet = 0;
                string strsql;
                if (Maticsoft.DBUtility.DbHelperOleDb.Exists("SELECT COUNT(ID) AS Num FROM Lang"))
                {
                    strsql = "UPDATE Lang SET LangType = @LangType";
                    iRet = Maticsoft.DBUtility.DbHelperOleDb.ExecuteSql(strsql, parameters);
                }
                else
                {
                    strsql = "INSERT INTO Lang (LangType) values (@LangType)";
                    iRet = Maticsoft.DBUtility.DbHelperOleDb.ExecuteSql(strsql, parameters);
                }
                if (iRet > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The result is cast to string, so a non-string value throws.
        /// </summary>
        public static string GetLanguage()
        {
            try
            {
                Maticsoft.DBUtility.DbHelperOleDb.connectionString = DataStorageHepler.connectionString;

                return (string)Maticsoft.DBUtility.DbHelperOleDb.GetSingle("SELECT LangType FROM Lang");
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
    }
}
