/*
 * Registry actions numbered 1 to 3, so zero has no named member.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 注册卡操作指令
    /// </summary>
    public enum PSCRegistryCmd
    {
        REGISTRY_ADD = 1,
        REGISTRY_DEL = 2,
        REGISTRY_MATCH = 3
    }
}
