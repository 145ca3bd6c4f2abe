/*
 * Callbacks for card device events: a device change, passed two pointer-sized values, and a
 * completed card read.
 */
using System;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public interface IICCardDeviceNotify
    {
        /// <summary>
        /// 设备改变时提示接口
        /// </summary>
        void OnDeviceChange(IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 读取到卡片时提示接口
        /// </summary>
        void OnReadedCard();
    }
}
