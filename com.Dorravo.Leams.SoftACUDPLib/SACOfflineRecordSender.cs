/*
 * Packs offline authorization records for one target equipment into a single command structure and
 * sends each batch to the target's IP on port 5104. While the equipment id stays the same, added
 * records fill the data buffer. When the next record would pass 1017 bytes, the batch is sent and
 * that record starts a fresh buffer. A change of equipment first flushes the pending batch to the
 * old target. Buffered records are sent only by a Send call or by such a flush. Set and delete
 * records share one buffer and count, and whichever Send runs stamps its own code on all of them.
 */
using System;
using System.Runtime.InteropServices;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct;
using SoftAC = com.Dorravo.Leams.DataStruct.SoftAC;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public class SACOfflineRecordSender {
        /// <summary>
        /// After this many consecutive failures, Send calls stop contacting the target but still
        /// discard the batch.
        /// </summary>
        const int __maxFailedToSendNum = 5;
        SoftAC.COMMAND_SET_OFFLINE_RECORD __cmd;
        /// <summary>
        /// Next free byte offset in __cmd.data; zero means nothing is buffered.
        /// </summary>
        int __pos;
        Guid __equipmentId;
        string __targetIP;
        /// <summary>
        /// Consecutive failed sends for the current target; reset on success or when the equipment
        /// changes.
        /// </summary>
        int __failedToSendNum;

        #region Public Method
        public SACOfflineRecordSender() {
            __cmd = new SoftAC.COMMAND_SET_OFFLINE_RECORD();
            __cmd.Init();
            __pos = 0;
            __equipmentId = Guid.Empty;
            __targetIP = "";
            __failedToSendNum = 0;
        }

        public byte[] GetCmd() {
            // Serializes the whole structure, including the unused tail of the data buffer.
            return StructConvert.StructToBytes(__cmd);
        }
        
        public void SetCmd( byte cmd ) {
            __cmd.cmd = cmd;
        }

        public bool HasBufferData() {
            return __pos > 0;
        }

        public void ResetCmdBuffer() {
            __cmd.cmd = 0;
            __cmd.num = 0;
            Array.Clear(__cmd.data, 0, __cmd.data.Length);
            __pos = 0;
            __equipmentId = Guid.Empty;
            __targetIP = "";
        }

        public void ResetFailedToSendNum() {
            __failedToSendNum=0;
        }


        /// <summary>
        /// Always returns true; isSended and isSuccessed report only whether this call flushed a
        /// batch and whether that send succeeded.
        /// </summary>
        public bool AddOfflineRecord(Guid equipmentId, string targetIP, uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag, ref bool isSended, ref bool isSuccessed) {
            isSended = false;//设定已发送标记
            isSuccessed = false; //设定发送成功标记

            if (__equipmentId == equipmentId ) { //设备相同
                if (!SetOfflineRecord(card, userName, startTime, endTime, flag)) { //装载缓冲区
                    SendOfflineRecord(ref isSended, ref isSuccessed);
                    // The flush cleared the id and IP through ResetCmdBuffer, so they are restored
                    // before the record goes into the empty buffer.
                    __equipmentId = equipmentId;
                    __targetIP = targetIP;
                    SetOfflineRecord(card, userName, startTime, endTime, flag);
                }
                
            } else {//设备不同，切换设备
                // Runs before the fields are overwritten, so the old batch still goes to the old
                // IP. On the first call the buffer is empty and nothing is sent.
                SendOfflineRecord(ref isSended, ref isSuccessed);
                __equipmentId = equipmentId;
                __targetIP = targetIP;
                // The failure limit applies to each target separately.
                ResetFailedToSendNum();
                SetOfflineRecord(card, userName, startTime, endTime, flag);
            }
            return true;
        }


        public bool AddDeleteOfflineRecord(Guid equipmentId, string targetIP, uint card, uint flag, ref bool isSended, ref bool isSuccessed ) {
            isSended = false;//设定已发送标记
            isSuccessed = false; //设定发送成功标记
            if (__equipmentId == equipmentId) {
                if (!SetDeleteOfflineRecord( card, flag)) { //装载缓冲区
                    SendDeleteOfflineRecord(ref isSended, ref isSuccessed);
                    __equipmentId = equipmentId;
                    __targetIP = targetIP;
                    SetDeleteOfflineRecord(card, flag);
                }

            } else {//设备不同，切换设备
                SendDeleteOfflineRecord(ref isSended, ref isSuccessed);
                __equipmentId = equipmentId;
                __targetIP = targetIP;
                ResetFailedToSendNum();
                SetDeleteOfflineRecord(card, flag);
            }
            return true;
        }


        public void SendOfflineRecord(ref bool isSended, ref bool isSuccessed) {
            isSended = false;
            isSuccessed = false;
            if( HasBufferData() ) {
                // Once five sends in a row have failed, the batch is dropped without any network
                // attempt.
                if( __failedToSendNum < __maxFailedToSendNum) { //累计发送纪录，避免在网络发送异常情况下发送失败
                    Output.OutputLog(string.Format("SACOfflineRecordSender.SendOfflineRecord - 发送离线授权预约记录:{0} 共 {1} 条", __targetIP, __cmd.num));
                    SetCmd(21);
                    RemoteControllerClient remoteControllerClient = new RemoteControllerClient(__targetIP, 5104, 2000);
                    if( remoteControllerClient.SetOfflineRecord(GetCmd())) {
                        isSuccessed = true;
                        ResetFailedToSendNum();
                    } else {
                        __failedToSendNum++;
                    }                    
                }
                // Set true even when the send failed or was skipped; isSuccessed gives the
                // outcome.
                isSended = true;
                ResetCmdBuffer();

            }
        }

        public void SendDeleteOfflineRecord(ref bool isSended, ref bool isSuccessed) {
            isSended = false;
            isSuccessed = false;
            if (HasBufferData()) {
                if (__failedToSendNum < __maxFailedToSendNum) { //累计发送纪录，避免在网络发送异常情况下发送失败
                    Output.OutputLog(string.Format("SACOfflineRecordSender.SendDeleteOfflineRecord - 发送删除离线授权预约记录:{0} 共 {1} 条", __targetIP, __cmd.num));
                    SetCmd(22);
                    RemoteControllerClient remoteControllerClient = new RemoteControllerClient(__targetIP, 5104, 2000);
                    if (remoteControllerClient.DeleteOfflineRecord(GetCmd() )) {
                        isSuccessed = true;
                        ResetFailedToSendNum();
                    } else {
                        __failedToSendNum++;
                    }                                        
                }
                isSended = true;
                ResetCmdBuffer();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Record layout: 4-byte card, user name bytes plus one zero byte, start and end
        /// SYSTEMTIME, 4-byte flag. For a 5-byte name and a 16-byte SYSTEMTIME, that is 4+6+16+16+4
        /// = 46 bytes.
        /// </summary>
        bool SetOfflineRecord(uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag) {
            int sizeOfUserName = System.Text.Encoding.Default.GetByteCount(userName) + 1;
            int sizeOfUInt = 4;
            int sizeOfSystemTime = Marshal.SizeOf(typeof(SYSTEMTIME));
            // Example: at __pos 980, a 46-byte record would end at 1026, above 1017, so the method
            // returns false and leaves the buffer unchanged.
            if (__pos + sizeOfUInt + sizeOfUserName + sizeOfSystemTime + sizeOfSystemTime+sizeOfUInt > 1017 ) {
                return false;           
            }
            Array.Copy(System.BitConverter.GetBytes(card), 0, __cmd.data, __pos, sizeOfUInt);
            __pos += sizeOfUInt;

            // Only the name bytes are copied. Advancing __pos by one more byte leaves a
            // terminator, which is zero because ResetCmdBuffer clears the data.
            Array.Copy(System.Text.Encoding.Default.GetBytes(userName), 0, __cmd.data, __pos, sizeOfUserName - 1);
            __pos += sizeOfUserName;

            Array.Copy(StructConvert.StructToBytes(startTime.GetAsSystemTime()), 0, __cmd.data, __pos, sizeOfSystemTime);
            __pos += sizeOfSystemTime;

            Array.Copy(StructConvert.StructToBytes(endTime.GetAsSystemTime()), 0, __cmd.data, __pos, sizeOfSystemTime);
            __pos += sizeOfSystemTime;

            Array.Copy(System.BitConverter.GetBytes(flag), 0, __cmd.data, __pos, sizeOfUInt);
            __pos += sizeOfUInt;

            __cmd.num++;

            return true;
        }

        /// <summary>
        /// Delete records are 8 bytes, card then flag, in the machine's byte order from
        /// BitConverter.
        /// </summary>
        bool SetDeleteOfflineRecord( uint card, uint flag ) {
            int sizeOfUInt = 4;
            if (__pos + sizeOfUInt+sizeOfUInt > 1017) {
                return false;
            }
            Array.Copy(System.BitConverter.GetBytes(card), 0, __cmd.data, __pos, sizeOfUInt);
            __pos += sizeOfUInt;

            Array.Copy(System.BitConverter.GetBytes(flag), 0, __cmd.data, __pos, sizeOfUInt);
            __pos += sizeOfUInt;

            __cmd.num++;

            return true;
        }

        #endregion
    }

}
