/*
 * Defines two connection modes, marked Serializable so values can be serialized.
 */
using System;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 连接模式定义
    /// </summary>
    [Serializable]
    public enum NetModel
    {
        Net,

        Ble,
    }
}
