/*
 * Keeps a serial connection to a BLE USB dongle that is found by device name among the system's
 * serial ports, and raises OnRead with each batch of bytes it receives. Open searches the
 * Win32_SerialPort names for one that starts with DeviceName and takes the port name from it. If
 * none matches, it uses the default port given to the constructor. After an IOException, Open or
 * Close can call ReConnectDevice, which disables and re-enables the device and retries Open up to
 * three times with reconnection turned off. DeviceChange opens or closes the port depending on
 * whether the hardware table lists the device.
 */
using com.Dorravo.Leams.Util;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace com.Dorravo.Leams.CardAuthenticationLib.BLE
{
    public class BLESerialPort : IPipeLine
    {
        /// <summary>
        /// Used three ways: as a prefix of Win32_SerialPort names in Open, as an exact match
        /// against hardware table entries in DeviceChange, and as the device to disable and enable
        /// in ReConnectDevice.
        /// </summary>
        public static string DeviceName = "TI CC2540 USB CDC Serial Port";
        public static string DeviceName2 = "TI CC2540 USB CDC";

        private System.IO.Ports.SerialPort serialPort;
        private LanguageType _langType;
        private String _defaultCom;

        public event OnReadHandler OnRead;
        /// <summary>
        /// Set while ReConnectDevice runs, so that a second call made during that time returns at
        /// once instead of cycling the device again.
        /// </summary>
        private bool isRetrying;

        public BLESerialPort(String defaultCom, LanguageType langType = LanguageType.zh_CN)
        {
            _defaultCom = defaultCom;
            _langType = langType;
        }

        /// <summary>
        /// If closing throws an IOException and isReConn is true, the device is cycled with isOpen
        /// false, so it ends up reconnected but with the port left closed.
        /// </summary>
        public void Close(bool isReConn = true)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                }
            }
            catch (System.IO.IOException e)
            {
                Output.OutputLog("BLESerialPort->Close():" + e.ToString());
                if (isReConn)
                {
                    ReConnectDevice(false);
                }
            }
        }

        /// <summary>
        /// isOpen chooses whether the port stays open after a successful retry; Close passes false
        /// so that its caller still sees a closed port.
        /// </summary>
        private void ReConnectDevice(bool isOpen)
        {
            try
            {
                if (isRetrying)
                {
                    return;
                }
                isRetrying = true;
                Output.OutputLog("BLESerialPort->ReConnectDevice()");
                HardwareHelper.SetEnabled(false, DeviceName);

                // Short pause between disabling and re-enabling the device.
                Thread.Sleep(200);
                HardwareHelper.SetEnabled(true, DeviceName);

                // Up to three attempts. Each failed attempt waits 500 ms, enables the device again
                // and waits another 100 ms. An exception is logged and uses up that attempt.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        Open(false);
                        if (IsOpen())
                        {
                            if (!isOpen)
                            {
                                Close(false);
                            }
                            break;
                        }
                        else
                        {
                            Thread.Sleep(500);
                            HardwareHelper.SetEnabled(true, DeviceName);
                            Thread.Sleep(100);
                        }     
                    }
                    catch (Exception e)
                    {
                        Output.OutputLog("BLESerialPort->ReConnectDevice():" + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Output.OutputLog("BLESerialPort->ReConnectDevice() 2:" + e.ToString());
            }
            finally
            {
                // Cleared in finally, so a failed reconnect still allows later ones.
                isRetrying = false;
            }
        }

        /// <summary>
        /// Returns the port name that was opened, or null when the port was already open or an
        /// IOException was caught.
        /// </summary>
        public String Open(bool isReConn = true)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    return null;
                }

                String[] serialPortList = HardwareHelper.MulGetHardwareInfo(HardwareHelper.HardwareEnum.Win32_SerialPort, "Name");
                String com = _defaultCom;
                if (serialPortList != null)
                {
                    foreach (String text in serialPortList)
                    {
                        // The match is a prefix match. Example: if DeviceName is L characters and
                        // the Name is DeviceName + " (COM5)", the start index L+2 skips " (", and
                        // the length (L+7)-L-3 = 4 gives "COM5", dropping the ")".
                        if (text.IndexOf(DeviceName) == 0)
                        {
                            com = text.Substring(DeviceName.Length + 2, text.Length - DeviceName.Length - 3);
                            break;
                        }
                    }
                }

                // Reached only when no listed port matched and the default passed to the
                // constructor is empty. The language of the message follows _langType.
                if (com == string.Empty)
                {
                    switch (_langType)
                    {
                        case (LanguageType.zh_CN):
                            {
                                throw new Exception("未找到设备【" + DeviceName + "】");
                            }
                        default:
                            {
                                throw new Exception("Not found device [" + DeviceName + "]");
                            }
                    }
                }
                else
                {
                    // Each successful Open builds a new SerialPort and attaches the handler to it,
                    // replacing the field's previous instance.
                    serialPort = new SerialPort(com);
                    serialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);
                    serialPort.Open();
                }
                return com;
            }
            catch (System.IO.IOException e)
            {
                Output.OutputLog("BLESerialPort->Open():" + e.ToString());
                if (isReConn)
                {
                    ReConnectDevice(true);
                }
            }

            return null;
        }

        /// <summary>
        /// Looks for an exact DeviceName match. If found, it opens the port with reconnection
        /// allowed; otherwise it closes the port. Exceptions are logged only.
        /// </summary>
        public void DeviceChange()
        {
            try
            {
                IList<HardwareInfo> hws = HardwareHelper.GetHardwareTable();
                bool isFind = false;
                foreach (HardwareInfo hw in hws)
                {
                    if (hw.DeviceName == DeviceName)
                    {
                        isFind = true;
                        break;
                    }
                }
                if (isFind)
                {   
                    //如果原来不是开启状态，则重新打开
                    Open(true);
                }
                else
                {
                    //如果原来是开启状态，则关闭
                    Close();
                }
            }
            catch (Exception e)
            {
                Output.OutputLog("BLESerialPort->DeviceChange():" + e.ToString());
            }
        }

        public bool IsOpen()
        {
            if (serialPort != null && serialPort.IsOpen)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws if the port has not been opened; otherwise sends the whole array.
        /// </summary>
        public void Wtrite(Byte[] data)
        {
            if (serialPort == null || !serialPort.IsOpen)
            {
                throw new System.Exception("请先打开串口！");
            }

            serialPort.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Runs on the serial port's event thread. It keeps reading while bytes remain, pausing 200
        /// ms between reads so that data arriving in pieces is delivered together. Example: 30
        /// bytes, then 20 more within the pause, give one OnRead call with 50 bytes.
        /// </summary>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] rawData = new byte[4048];
                int StartIndex = 0;
                int Length = serialPort.BytesToRead;
                int Count = 0;
                while (Length > 0 && serialPort.IsOpen)
                {
                    // Grows the buffer to fit. Example: StartIndex 4000 plus Length 100 exceeds
                    // 4048, so the buffer is resized to 4100.
                    if (StartIndex + Length > rawData.Length) Array.Resize(ref rawData, StartIndex + Length);
                    Count = serialPort.Read(rawData,StartIndex, Length);
                    StartIndex += Count;
                    Thread.Sleep(200);
                    Length = serialPort.BytesToRead;
                }

                // Copies exactly the bytes read, so subscribers never see unused buffer space.
                byte[] bytes = new byte[StartIndex];

                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = rawData[i];
                }

                if (OnRead != null)
                {
                    OnRead(this, bytes);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; that batch produces no OnRead call.
                Output.OutputLog("LogoffToolStripMenuItem_Click():" + ex.ToString());
            }
        }
    }
}
