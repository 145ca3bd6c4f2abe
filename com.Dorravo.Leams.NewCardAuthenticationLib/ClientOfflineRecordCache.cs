/*
 * Stores and checks offline authorization records by delegating each operation to
 * DataStorageHepler. Checks and expiry clean-up are stamped with the server time from the shared
 * TimeBaseLine. Every wrapper catches ExceptionEx from storage, logs it through DisplayErrorText
 * and reports false; the expiry clean-up simply returns. SetOfflineRecord, SetOfflineRecordEx and
 * DelOfflineRecord decode packed binary batches one record at a time and pass each record to
 * AddOfflineRecord or DeleteOfflineRecord. They stop at the first record that fails, and records
 * already stored stay stored.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
	public class ClientOfflineRecordCache:IRemoteControlOfflineRecordStore
	{
		#region private 变量
        /// <summary>
        /// Supplies the server clock used for authorization checks and expiry clean-up.
        /// </summary>
        private TimeBaseLine __timeBaseLine;                                    // 时间同步器
		private Object __lock = new Object();
		#endregion

		#region 构造逻辑
		public ClientOfflineRecordCache(TimeBaseLine timeBaseLine)
		{
			__timeBaseLine = timeBaseLine;
		}
		#endregion

		#region 对外公开的方法
		/// <summary>
		/// 清除离线授权记录
		/// </summary>
		public Boolean Clear()
		{
			try
			{
                // Only ExceptionEx is caught and turned into false. Other exception types
                // propagate to the caller.
                DataStorageHepler.ClearOfflineRecord();
			}
            catch (ExceptionEx ee)
            {
                DisplayErrorText(ee.GetMessage());
                return false;
			}
			return true;
		}

		/// <summary>
		/// 检查UID是否具有访问权限
		/// </summary>
		/// <param name="card">UID号</param>
		/// <returns>是否具有访问权限</returns>
		public Boolean CheckAuthorization(UInt32 card)
		{
			DataStruct.SystemTime currentTime = new DataStruct.SystemTime();
			// Uses server time rather than the local clock, so validity follows the server's
			// notion of now.
			__timeBaseLine.GetCurrentServerTime(ref currentTime);
			Boolean ret=false;
			try
			{
                // The same instant is passed as both time arguments. Expired records are purged
                // only after the check, and only if the check did not throw. If it did throw, ret
                // stays false.
                ret=DataStorageHepler.CheckAuthorization(card, currentTime, currentTime);
                ClearExpireOfflineRecord();
            }
			catch(ExceptionEx ee)
			{
                DisplayErrorText(ee.GetMessage());
			}
			return ret;
		}

        /// <summary>
        /// 检查用户账号是否具有访问权限
        /// </summary>
        /// <param name="card">账号对应的卡号</param>
        /// <param name="label"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public Boolean CheckAuthorization(ref UInt32 card, String label, String password)
        {
            // Reset first so the caller sees 0 if the storage call throws before setting it.
            card = 0;

            DataStruct.SystemTime currentTime = new DataStruct.SystemTime();
            __timeBaseLine.GetCurrentServerTime(ref currentTime);
            Boolean ret = false;
            try
            {
                // Like the card-only overload, this passes the current server time twice and
                // purges expired records after a successful call.
                ret = DataStorageHepler.CheckAuthorization(ref card, label, password, currentTime, currentTime);
                ClearExpireOfflineRecord();
            }
            catch (ExceptionEx ee)
            {
                DisplayErrorText(ee.GetMessage());
            }
            return ret;
        }

        /// <summary>
        /// 新增一条离线授权记录(一般不提供，可由CLIENT对于一些特殊状态自动生成)
        /// </summary>
        /// <param name="card">UID</param>
        /// <param name="userName">用户名</param>
        /// <param name="startTime">授权生效时间</param>
        /// <param name="endTime">授权过期时间</param>
        /// <param name="flag">授权标签</param>
        /// <returns>成功或失败</returns>
        public Boolean AddOfflineRecord(UInt32 card, String userName, DataStruct.SystemTime startTime, DataStruct.SystemTime endTime, UInt32 flag)
        {
            try
            {
                // A thrown ExceptionEx is logged and reported as false. Otherwise the add counts
                // as success.
                DataStorageHepler.AddOfflineRecord(card, userName, startTime, endTime, flag);
            }
            catch (ExceptionEx ee)
            {
                DisplayErrorText(ee.GetMessage());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 新登录界面的离线授权记录添加
        /// </summary>
        /// <param name="card">UID</param>
        /// <param name="userName">非Admin账户为卡对应的用户名；否则为admin指定的用户名</param>
        /// <param name="label"></param>
        /// <param name="password"></param>
        /// <param name="startTime">授权生效时间</param>
        /// <param name="endTime">授权过期时间</param>
        /// <param name="flag">授权标签</param>
        /// <returns></returns>
        public Boolean AddOfflineRecord(UInt32 card, String userName, String label, String password, DataStruct.SystemTime startTime, DataStruct.SystemTime endTime, UInt32 flag)
        {
            try
            {
                DataStorageHepler.AddOfflineRecord(card, userName, label, password, startTime, endTime, flag);
            }
            catch (ExceptionEx ee)
            {
                DisplayErrorText(ee.GetMessage());
                return false;
            }
            return true;
        }

		/// <summary>
		/// 删除离线授权记录(一般不提供, CLIENT不需要使用)
		/// </summary>
		/// <param name="card">UID</param>
		/// <param name="flag">授权标签</param>
		/// <returns>成功或失败</returns>
		public Boolean DeleteOfflineRecord(UInt32 card, UInt32 flag)
		{
			try
			{
                // Success means only that no ExceptionEx was thrown.
                DataStorageHepler.DeleteOfflineRecord(card, flag);
			}
            catch (ExceptionEx ee)
            {
                DisplayErrorText(ee.GetMessage());
                return false;
            }
			return true;
		}

		/// <summary>
		/// 清理过期离线授权记录(在登录的时候或后台定时调用)
		/// </summary>
		public void ClearExpireOfflineRecord()
		{
			DataStruct.SystemTime currentTime = new DataStruct.SystemTime();
			// Reads the server time again instead of taking it from the caller, so each clean-up
			// uses the moment it runs.
			__timeBaseLine.GetCurrentServerTime(ref currentTime);
			try
			{
                DataStorageHepler.ClearExpireOfflineRecord(currentTime);
			}
            catch (ExceptionEx ee)
            {
                DisplayErrorText(ee.GetMessage());
			}
		}

		/// <summary>
		/// 处理事件CmdCode.SETOFFLINERECORDEX
		/// </summary>
		/// <param name="num">记录个数</param>
		/// <param name="pBuffer">记录</param>
		/// <param name="len">记录长度(冗余的放在这里)</param>
		/// <returns>是否成功</returns>
		public Boolean SetOfflineRecord(Int32 num, Byte[] pBuffer, Int32 len)
		{
			// Each record is a 4-byte card, a NUL-terminated name, two SYSTEMTIME structures of
			// size S = Marshal.SizeOf(SYSTEMTIME), and a 4-byte flag. For example, with name "ab"
			// the card occupies bytes 0..3, the name 4..5 and its NUL byte 6. The start time
			// follows at 7, the end time at 7+S and the flag at 7+2S, and the next record starts
			// at 11+2S.
			Int32 nLen=sizeof(UInt32);
			int nbase = 0;
			for (int nLoop = 0; nLoop < num; ++nLoop)
			{
				UInt32 card = BitConverter.ToUInt32(pBuffer, nbase);
				nbase += nLen;
                int index = 0;
                for (int i = nbase; i < pBuffer.Length; ++i)
                {
                    if (pBuffer[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
                // The search starts after the 4-byte card, so 0 can only mean no NUL was found.
                // The whole batch then reports failure.
                if (index == 0) return false;
                Byte[] strArr = new Byte[index - nbase];
                Array.Copy(pBuffer, nbase, strArr, 0, index - nbase);

                String username = System.Text.Encoding.Default.GetString(strArr);

                nbase = index+1;
				DataStruct.SYSTEMTIME stime = (DataStruct.SYSTEMTIME)UDPFrameworkLib.StructConvert.BytesToStruct(pBuffer, nbase, typeof(DataStruct.SYSTEMTIME));
                DataStruct.SystemTime startDate = new DataStruct.SystemTime(stime);
                nbase += Marshal.SizeOf(typeof(DataStruct.SYSTEMTIME));

				stime = (DataStruct.SYSTEMTIME)UDPFrameworkLib.StructConvert.BytesToStruct(pBuffer, nbase,  typeof(DataStruct.SYSTEMTIME));
                DataStruct.SystemTime endDate = new DataStruct.SystemTime(stime);
                nbase += Marshal.SizeOf(typeof(DataStruct.SYSTEMTIME));

				UInt32 flag = BitConverter.ToUInt32(pBuffer, nbase);
				nbase += nLen;

                // The decoded name is converted by StringOperation.ToUnicodeString before storage.
                // The first failed add ends the batch with false, and earlier records stay added.
                if (!AddOfflineRecord(card, StringOperation.ToUnicodeString(username), startDate, endDate, flag)) return false;
			}
			return true;
		}

		/// <summary>
		/// 处理事件CmdCode.DELOFFLINERECORD
		/// </summary>
		/// <param name="num">记录个数</param>
		/// <param name="pBuffer">记录</param>
		/// <param name="len">记录长度(冗余的放在这里)</param>
		/// <returns>是否成功</returns>
		public Boolean DelOfflineRecord(Int32 num, Byte[] pBuffer, Int32 len)
		{
			Int32 nLen=sizeof(UInt32);
			int nbase = 0;
			for (int nLoop = 0; nLoop < num; ++nLoop)
			{
				// Each record is 8 bytes, a card followed by its flag, so record k starts at byte
				// 8k.
				UInt32 card = BitConverter.ToUInt32(pBuffer, nbase);
				nbase = nbase + nLen;
				UInt32 flag = BitConverter.ToUInt32(pBuffer, nbase);
				nbase = nbase + nLen;
                // Stops at the first failing delete. Deletions already made are kept.
                if (!DeleteOfflineRecord(card, flag)) return false;
			}
			return true;
		}

		/// <summary>
		/// 处理事件CmdCode.CLEANOFFLINERECORD
		/// </summary>
		/// <returns>是否成功</returns>
		public Boolean ClearOfflineRecord()
		{
			// Empties the entire offline store through Clear.
			return Clear();
		}

        protected void DisplayErrorText(String errMsg)
        {
            // Storage errors go to the Output log.
            Output.OutputLog(errMsg);
        }
        #endregion

        /// <summary>
        /// 用于前台登录窗口新增键盘口令输入模式
        /// </summary>
        /// <param name="num">记录个数</param>
        /// <param name="pBuffer">记录</param>
        /// <param name="len">记录长度(冗余的放在这里)</param>
        /// <returns>是否成功</returns>
        public Boolean SetOfflineRecordEx(Int32 num, Byte[] pBuffer, Int32 len)
        {
            // Same layout as SetOfflineRecord, but with three NUL-terminated strings in a row
            // (name, label, password) before the two SYSTEMTIME values and the flag. Each string's
            // search starts just past the previous string's NUL.
            Int32 nLen = sizeof(UInt32);
            int nbase = 0;
            for (int nLoop = 0; nLoop < num; ++nLoop)
            {
                UInt32 card = BitConverter.ToUInt32(pBuffer, nbase);
                nbase += nLen;
                int index = 0;
                for (int i = nbase; i < pBuffer.Length; ++i)
                {
                    if (pBuffer[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
                if (index == 0) return false;
                Byte[] strArr = new Byte[index - nbase];
                Array.Copy(pBuffer, nbase, strArr, 0, index - nbase);

                String username = System.Text.Encoding.Default.GetString(strArr);
                nbase = index + 1;

                index = 0;
                for (int i = nbase; i < pBuffer.Length; ++i)
                {
                    if (pBuffer[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
                // Any of the three strings lacking a terminator fails the whole batch.
                if (index == 0) return false;
                Byte[] strLabelArr = new Byte[index - nbase];
                Array.Copy(pBuffer, nbase, strLabelArr, 0, index - nbase);

                String label = System.Text.Encoding.Default.GetString(strLabelArr);
                nbase = index + 1;

                index = 0;
                for (int i = nbase; i < pBuffer.Length; ++i)
                {
                    if (pBuffer[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
                if (index == 0) return false;
                Byte[] strPwdArr = new Byte[index - nbase];
                Array.Copy(pBuffer, nbase, strPwdArr, 0, index - nbase);

                String password = System.Text.Encoding.Default.GetString(strPwdArr);
                nbase = index + 1;

                DataStruct.SYSTEMTIME stime = (DataStruct.SYSTEMTIME)UDPFrameworkLib.StructConvert.BytesToStruct(pBuffer, nbase, typeof(DataStruct.SYSTEMTIME));
                DataStruct.SystemTime startDate = new DataStruct.SystemTime(stime);
                nbase += Marshal.SizeOf(typeof(DataStruct.SYSTEMTIME));

                stime = (DataStruct.SYSTEMTIME)UDPFrameworkLib.StructConvert.BytesToStruct(pBuffer, nbase, typeof(DataStruct.SYSTEMTIME));
                DataStruct.SystemTime endDate = new DataStruct.SystemTime(stime);
                nbase += Marshal.SizeOf(typeof(DataStruct.SYSTEMTIME));

                UInt32 flag = BitConverter.ToUInt32(pBuffer, nbase);
                nbase += nLen;

                // All three strings pass through StringOperation.ToUnicodeString. A failing add
                // ends the batch with false, and earlier records stay added.
                if (!AddOfflineRecord(card, StringOperation.ToUnicodeString(username), StringOperation.ToUnicodeString(label), StringOperation.ToUnicodeString(password), startDate, endDate, flag)) return false;
            }
            return true;
        }
	}
}
