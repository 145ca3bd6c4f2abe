using System;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 控制器类型定义
    /// </summary>
    [Serializable]
    public enum ControllerType
    {
        /// <summary>
        /// 目录型
        /// </summary>
        Folder,

        /// <summary>
        /// 文件型
        /// </summary>
        File,

        /// <summary>
        /// MD5
        /// </summary>
        MD5,

        /// <summary>
        /// 路径包含
        /// </summary>
        Contains,
    }
}
