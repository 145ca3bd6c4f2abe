/*
 * A serializable value type that pairs a ControllerType with a File string and has no behaviour of
 * its own.
 */
using System;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{

    /// <summary>
    /// 控制器
    /// </summary>
    [Serializable]
    public struct Controller
    {

        /// <summary>
        /// 控制器类型
        /// </summary>
        public ControllerType ControllerType { get; set; }

        public string File { get; set; }
    }

}
