/*
 * Storage contract for numbered offline records passed as raw buffers with explicit lengths: set,
 * extended set, delete, and clear all.
 */
using com.Dorravo.Leams.DataStruct;

namespace com.Dorravo.Leams.SoftACUDPLib {
    public interface IRemoteControlOfflineRecordStore {
        bool SetOfflineRecord(int num, byte[] pBuffer, int len);
        bool SetOfflineRecordEx(int num, byte[] pBuffer, int len);
        bool DelOfflineRecord(int num, byte[] pBuffer, int len);
        bool ClearOfflineRecord();
    }

}
