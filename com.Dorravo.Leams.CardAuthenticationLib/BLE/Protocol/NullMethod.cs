namespace com.Dorravo.Leams.CardAuthenticationLib.BLE.Protocol
{
    /// <summary>
    /// 无参数无返回值的方法（如退出BLE方法）
    /// </summary>
    public delegate void NullMethod();
}
