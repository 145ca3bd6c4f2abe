/*
 * Stores offline card records and answers authorization checks against them by passing each call
 * to DataStorageHepler; an ExceptionEx from storage is logged through DisplayErrorText and becomes
 * a false or empty result instead of escaping. Authorization checks take the current server time
 * from the TimeBaseLine given to the constructor, then purge records that have expired as of that
 * time. SetOfflineRecord, SetOfflineRecordEx and DelOfflineRecord each walk a packed byte buffer
 * of num consecutive entries and check each slice with HasBytes. They stop at the first malformed
 * entry or failed store call, and entries handled before that point stay written.
 */
using System;
using System.Text;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct;
using System.Runtime.InteropServices;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    // 离线刷卡记录缓存
    public class ClientOfflineRecordCache : IRemoteControlOfflineRecordStore
    {
        /// <summary>
        /// Source of the server clock; CheckAuthorization and ClearExpireOfflineRecord each read it
        /// again on every call instead of keeping a time.
        /// </summary>
        TimeBaseLine __timeBaseLine;
        private object __lock = new object();
        public ClientOfflineRecordCache(TimeBaseLine timeBaseLine)
        {
            __timeBaseLine = timeBaseLine;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public bool Clear()
        {
            // Only ExceptionEx is caught here and in the other wrappers; any other exception type
            // from the storage layer reaches the caller.
            try
            {
                DataStorageHepler.ClearOfflineRecord();
            }
            catch (ExceptionEx ex)
            {
                DisplayErrorText(ex.GetMessage());
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断卡是否授权
        /// </summary>
        /// <param name="card">卡号</param>
        /// <returns></returns>
        public bool CheckAuthorization(uint card)
        {
            // The current server time is passed as both the start argument and the end argument,
            // so the check concerns that one instant.
            SystemTime currentServerTime = new SystemTime();
            __timeBaseLine.GetCurrentServerTime(ref currentServerTime);
            bool bResult = false;
            try
            {
                bResult = DataStorageHepler.CheckAuthorization(card, currentServerTime, currentServerTime);
                // The purge runs only when the lookup did not throw, and it reads the clock again
                // itself; it catches its own ExceptionEx, so a purge failure never changes
                // bResult.
                ClearExpireOfflineRecord();
            }
            catch (ExceptionEx ex)
            {
                DisplayErrorText(ex.GetMessage());
            }
            // False covers both an unauthorized card and a storage ExceptionEx, and callers cannot
            // tell the two apart.
            return bResult;
        }

        public bool CheckAuthorization(ref uint card, string label, string password)
        {
            // card is zeroed first so that a throwing lookup leaves 0 in the caller's variable
            // rather than its input; the store receives it by ref and can overwrite it.
            card = 0;
            SystemTime currentServerTime = new SystemTime();
            __timeBaseLine.GetCurrentServerTime(ref currentServerTime);
            bool bResult = false;
            try
            {
                bResult = DataStorageHepler.CheckAuthorization(ref card, label, password,currentServerTime, currentServerTime);
                ClearExpireOfflineRecord();
            }
            catch (ExceptionEx ex)
            {
                DisplayErrorText(ex.GetMessage());
            }
            return bResult;
        }

        /// <summary>
        /// 添加离线记录
        /// </summary>
        /// <param name="card">卡号</param>
        /// <param name="userName">用户名</param>
        /// <returns>
        /// 操作是否成功
        /// </returns>
        public bool AddOfflineRecord(uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag)
        {
            // Success here means no ExceptionEx was thrown; the bool returned by the store is not
            // consulted.
            try
            {
                DataStorageHepler.AddOfflineRecord(card, userName, startTime, endTime, flag);
            }
            catch (ExceptionEx ex)
            {
                DisplayErrorText(ex.GetMessage());
                return false;
            }
            return true;
        }

        public bool AddOfflineRecord(uint card, string userName, string label, string password, SystemTime startTime, SystemTime endTime, uint flag)
        {
            try
            {
                // Same error handling as the five-argument overload; label and password go to the
                // store together with the card.
                DataStorageHepler.AddOfflineRecord(card, userName, label, password,startTime, endTime, flag);
            }
            catch (ExceptionEx ex)
            {
                DisplayErrorText(ex.GetMessage());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除指定卡离线记录
        /// </summary>
        /// <param name="card">卡号</param>
        /// <returns></returns>
        public bool DeleteOfflineRecord(uint card, uint flag)
        {
            try
            {
                // A false from here makes DelOfflineRecord stop its batch at this entry.
                DataStorageHepler.DeleteOfflineRecord(card, flag);
            }
            catch (ExceptionEx ex)
            {
                DisplayErrorText(ex.GetMessage());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除过期离线记录
        /// </summary>
        public void ClearExpireOfflineRecord()
        {
            // Takes no time argument, so when CheckAuthorization calls it, it uses a second clock
            // read that is slightly later than the one the lookup used.
            SystemTime currentServerTime = new SystemTime();
            __timeBaseLine.GetCurrentServerTime(ref currentServerTime);
            try
            {
                DataStorageHepler.ClearExpireOfflineRecord(currentServerTime);
            }
            catch (ExceptionEx e)
            {
                // Failures are only logged; the method returns normally.
                DisplayErrorText(e.GetMessage());
            }
        }

        /// <summary>
        /// Parses num packed entries: a 4-byte card in BitConverter's machine byte order, a
        /// zero-terminated user name, start and end SYSTEMTIME structs, and a 4-byte flag. If
        /// SYSTEMTIME marshals to S bytes, an entry named "ab" spans 4 + 3 + 2S + 4 = 11 + 2S
        /// bytes, and the next entry starts right after it.
        /// </summary>
        public bool SetOfflineRecord(int num, byte[] pBuffer, int len)
        {
            const int sizeofUInt32 = 4;
            int begin = 0;
            for (int i = 0; i < num; i++)
            {
                // Also turns a null buffer into false instead of an exception.
                if (!HasBytes(pBuffer, begin, sizeofUInt32))
                {
                    return false;
                }
                uint card = BitConverter.ToUInt32(pBuffer, begin);
                begin += sizeofUInt32;
                int endPos = 0;
                // Scans from just after the card to the end of the whole buffer; endPos stays 0
                // when no zero byte is found.
                for (int j = begin; j < pBuffer.Length; j++)
                {
                    if (pBuffer[j] == 0)
                    {
                        endPos = j;
                        break;
                    }
                }

                // begin is at least 4 when the scan starts, so a real terminator is never at index
                // 0 and 0 can only mean not found.
                if (endPos == 0)
                {
                    return false;
                }
                else
                {
                    // A terminator right after the card gives a zero-length array and an empty
                    // user name.
                    byte[] nameBytes = new byte[endPos - begin];
                    Array.Copy(pBuffer, begin, nameBytes, 0, endPos - begin);
                    // Encoding.Default depends on the runtime and on the machine's settings, so
                    // the sender must encode names the same way.
                    string UserName = System.Text.Encoding.Default.GetString(nameBytes);
                    begin = endPos + 1;
                    // One check covers both time structs and the flag, so the three reads below
                    // need no bounds checks of their own.
                    if (!HasBytes(pBuffer, begin, 2 * Marshal.SizeOf(typeof(SYSTEMTIME)) + sizeofUInt32))
                    {
                        return false;
                    }
                    SYSTEMTIME startTimeStruct = (SYSTEMTIME)StructConvert.BytesToStruct(pBuffer, begin, typeof(SYSTEMTIME));
                    SystemTime startTime = new SystemTime(startTimeStruct);
                    begin += Marshal.SizeOf(typeof(SYSTEMTIME));

                    SYSTEMTIME endTimeStruct = (SYSTEMTIME)StructConvert.BytesToStruct(pBuffer, begin, typeof(SYSTEMTIME));
                    SystemTime endTime = new SystemTime(endTimeStruct);
                    begin += Marshal.SizeOf(typeof(SYSTEMTIME));

                    uint uiflag = BitConverter.ToUInt32(pBuffer, begin);
                    begin += sizeofUInt32;

                    // A failed add ends the batch with false; entries already stored stay stored.
                    if (!AddOfflineRecord(card, StringOperation.ToUnicodeString(UserName), startTime, endTime, uiflag))
                    {
                        return false;
                    }
                }
            }
            // Also reached at once when num is 0 or negative, without reading the buffer.
            return true;
        }

        public bool DelOfflineRecord(int num, byte[] pBuffer, int len)
        {
            // Each entry is exactly 8 bytes, card then flag, so entry i starts at offset 8 * i;
            // num = 3 needs 24 bytes.
            int uint_size = 4;
            int begin = 0;
            for (int i = 0; i < num; i++)
            {
                // A short tail returns false after the earlier entries were already deleted.
                if (!HasBytes(pBuffer, begin, 2 * uint_size))
                {
                    return false;
                }
                uint card = BitConverter.ToUInt32(pBuffer, begin);
                begin += uint_size;
                uint flag = BitConverter.ToUInt32(pBuffer, begin);
                begin += uint_size;
                if (!DeleteOfflineRecord(card,flag))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 清空离线记录
        /// </summary>
        /// <returns></returns>
        public bool ClearOfflineRecord()
        {
            return Clear();
        }

        protected void DisplayErrorText(string errMsg)
        {
            // Errors go only to the log; nothing is rethrown.
            Output.OutputLog(errMsg);
        }

        private static bool HasBytes(byte[] buffer, int offset, int count)
        {
            // Comparing offset with Length - count instead of adding offset + count keeps large
            // values from overflowing int. Example: Length 10, offset 7, count 4 gives 7 <= 6, so
            // the result is false.
            return buffer != null && offset >= 0 && count >= 0 && offset <= buffer.Length - count;
        }

        /// <summary>
        /// Same layout as SetOfflineRecord, except that two more zero-terminated strings, label
        /// then password, follow the user name before the start time.
        /// </summary>
        public bool SetOfflineRecordEx(int num, byte[] pBuffer, int len)
        {
            const int sizeofUInt32 = 4;
            int begin = 0;
            for (int i = 0; i < num; i++)
            {
                if (!HasBytes(pBuffer, begin, sizeofUInt32))
                {
                    return false;
                }
                uint card = BitConverter.ToUInt32(pBuffer, begin);
                begin += sizeofUInt32;
                int endPos = 0;
                for (int j = begin; j < pBuffer.Length; j++)
                {
                    if (pBuffer[j] == 0)
                    {
                        endPos = j;
                        break;
                    }
                }

                if (endPos == 0)
                {
                    return false;
                }
                else
                {
                    byte[] nameBytes = new byte[endPos - begin];
                    Array.Copy(pBuffer, begin, nameBytes, 0, endPos - begin);
                    string UserName = System.Text.Encoding.Default.GetString(nameBytes);
                    begin = endPos + 1;
                    // Reset so that a failed label scan is not mistaken for the name terminator
                    // found above.
                    endPos = 0;
                    for (int j = begin; j < pBuffer.Length; j++)
                    {
                        if (pBuffer[j] == 0)
                        {
                            endPos = j;
                            break;
                        }
                    }

                    if (endPos == 0)
                    {
                        return false;
                    }
                    byte[] labelBytes = new byte[endPos - begin];
                    Array.Copy(pBuffer, begin, labelBytes, 0, endPos - begin);
                    string Label = System.Text.Encoding.Default.GetString(labelBytes);
                    begin = endPos + 1;
                    // Reset again before the password scan for the same reason.
                    endPos = 0;

                    for (int j = begin; j < pBuffer.Length; j++)
                    {
                        if (pBuffer[j] == 0)
                        {
                            endPos = j;
                            break;
                        }
                    }

                    if (endPos == 0)
                    {
                        return false;
                    }
                    byte[] passwordBytes = new byte[endPos - begin];
                    Array.Copy(pBuffer, begin, passwordBytes, 0, endPos - begin);
                    string Password = System.Text.Encoding.Default.GetString(passwordBytes);
                    begin = endPos + 1;
                    // Checked only after all three strings are read, because their lengths fix
                    // where the times begin.
                    if (!HasBytes(pBuffer, begin, 2 * Marshal.SizeOf(typeof(SYSTEMTIME)) + sizeofUInt32))
                    {
                        return false;
                    }

                    SYSTEMTIME startTimeStruct = (SYSTEMTIME)StructConvert.BytesToStruct(pBuffer, begin, typeof(SYSTEMTIME));
                    SystemTime startTime = new SystemTime(startTimeStruct);
                    begin += Marshal.SizeOf(typeof(SYSTEMTIME));

                    SYSTEMTIME endTimeStruct = (SYSTEMTIME)StructConvert.BytesToStruct(pBuffer, begin, typeof(SYSTEMTIME));
                    SystemTime endTime = new SystemTime(endTimeStruct);
                    begin += Marshal.SizeOf(typeof(SYSTEMTIME));

                    uint uiflag = BitConverter.ToUInt32(pBuffer, begin);
                    begin += sizeofUInt32;

                    // All three strings pass through ToUnicodeString and reach the
                    // label-and-password overload of AddOfflineRecord.
                    if (!AddOfflineRecord(card, StringOperation.ToUnicodeString(UserName), StringOperation.ToUnicodeString(Label), StringOperation.ToUnicodeString(Password), startTime, endTime, uiflag))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
