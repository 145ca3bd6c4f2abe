/*
 * Callback contract for a device change, carrying two raw pointer-sized parameters, and for a
 * completed card read.
 */
using System;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public interface IICCardDeviceNotify
    {
        //ICCardDevice事件
        void OnDeviceChange(IntPtr wParam, IntPtr lParam);

        void OnReadedCard();
    }
}
