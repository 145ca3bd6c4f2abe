using com.Dorravo.Leams.CardAuthenticationLib.BLE.Protocol;
using com.Dorravo.Leams.DataStruct;
using SoftAC = com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.CardAuthenticationLib.BLE
{
    /// <summary>
    /// BLE蓝牙设备操作接口
    /// </summary>
    public interface IBLEOperator
    {
        /// <summary>
        /// 当前电量汇报
        /// 当前还可按键次数
        /// </summary>
        byte PowerStatus();

        /// <summary>
        /// 接收登录记录
        /// </summary>
        SoftAC.LOGONINFO_BLE LoginInfo();

        /// <summary>
        /// 开灯
        /// </summary>
        bool Open(SoftAC.LOGONINFO_BLE loginfo);

        /// <summary>
        /// 登记关闭记录
        /// </summary>
        bool Close(SoftAC.LOGONINFO_BLE endInfo);

        /// <summary>
        /// 获取关灯未同步的次数
        /// </summary>
        int GetUnSyncCount();

        /// <summary>
        /// 手动退出BLE方法
        /// </summary>
        NullMethod ExitMethod();

        /// <summary>
        /// 获取开关灯记录
        /// </summary>
        com.Dorravo.Leams.DataStruct.SoftAC.LOGONINFO_BLE GetBLERecord();

        /// <summary>
        /// 删除完成的记录
        /// </summary>
        bool DeleteBLERecord(uint openTime);

        /// <summary>
        /// 用来下级获取密码
        /// </summary>
        byte[] GetPassWord();

        /// <summary>
        /// 保存密码
        /// </summary>
        bool SavePassWord(byte[] pass);
    }
}
