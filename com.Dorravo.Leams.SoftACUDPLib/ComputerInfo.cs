/*
 * Builds a machine key and readable hardware strings from WMI queries. MakeComputerKey fills one
 * 4096-byte buffer with four byte segments in a fixed order. The first two segments come from
 * GetDumpSn, the third from GetCPUID's processor IDs and the fourth from GetBOISsn's board serial
 * numbers. The buffer and its used length then go to MD5Operation.Encrypt. The private WMI getters
 * encode the values they find with Encoding.Default, write them end to end and return the byte
 * count; they fall back to GetDumpSn's fixed 16 bytes when nothing is found or a query throws. The
 * public string getters return the values one per line, or a fixed text ending in "Null" or
 * "Error".
 */
using System;
using System.Text;
using System.Management;
using com.Dorravo.Leams.Util;


namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 电脑信息
    /// </summary>
    public class ComputerInfo
    {
        /// <summary>
        /// 系统信息最大缓冲区
        /// </summary>
        private const uint _systemInfoMaxBuffer = 4096;

        /// <summary>
        /// 电脑唯一码
        /// </summary>
        /// <param name="computerKey"></param>
        /// <returns></returns>
        public bool MakeComputerKey(byte[] computerKey)
        {
            // Segments are appended at infoBufferLen, so the order of the four blocks below
            // decides the bytes that get hashed, and reordering them changes every key produced.
            byte[] infoBuffer = new byte[_systemInfoMaxBuffer];
            uint infoBufferLen = 0;

            byte[] pDumpSn = new byte[_systemInfoMaxBuffer];
            // Each getter writes into its own 4096-byte array and returns how many bytes it wrote,
            // and only that many are copied on. GetDumpSn always returns 16, so infoBufferLen is
            // 16 after this step.
            uint nDumpSnLen = this.GetDumpSn(pDumpSn, _systemInfoMaxBuffer);
            Array.Copy(pDumpSn, 0, infoBuffer, infoBufferLen, nDumpSnLen);
            infoBufferLen += nDumpSnLen;

            byte[] pDmac = new byte[_systemInfoMaxBuffer];
            uint nDmacLen = this.GetDumpSn(pDmac, _systemInfoMaxBuffer);
            Array.Copy(pDmac, 0, infoBuffer, infoBufferLen, nDmacLen);
            infoBufferLen += nDmacLen;

            byte[] pCpuid = new byte[_systemInfoMaxBuffer];
            // Processor IDs vary in length; for example, a single processor with a 16-character
            // ProcessorId adds 16 bytes, which brings infoBufferLen to 48.
            uint nCpuidLen = this.GetCPUID(pCpuid, _systemInfoMaxBuffer);
            Array.Copy(pCpuid, 0, infoBuffer, infoBufferLen, nCpuidLen);
            infoBufferLen += nCpuidLen;

            byte[] pBios = new byte[_systemInfoMaxBuffer];
            uint nBiosLen = this.GetBOISsn(pBios, _systemInfoMaxBuffer);
            // Each segment fits in 4096 bytes because the getters fall back on overflow, but the
            // four together are not bounded; a total over 4096 makes one of these Array.Copy calls
            // throw before the hash is reached.
            Array.Copy(pBios, 0, infoBuffer, infoBufferLen, nBiosLen);
            infoBufferLen += nBiosLen;

            // Passes the buffer, its used length and the caller's computerKey array to
            // MD5Operation.Encrypt. The method returns true whenever it gets this far, since the
            // getters fall back instead of failing.
            MD5Operation.Encrypt(infoBuffer, infoBufferLen, computerKey);

            return true;
        }

        /// <summary>
        /// 得到Mac地址
        /// </summary>
        /// <param name="dwSerial"></param>
        /// <param name="uMaxSerialLen"></param>
        /// <returns></returns>
        private uint GetMAC(byte[] dwSerial, uint uMaxSerialLen)
        {
            try
            {
                // start is both the write offset into dwSerial and the running byte count returned
                // at the end.
                int start = 0; // copy的起始位置
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc2 = mc.GetInstances();

                foreach (ManagementObject mo in moc2)
                {
                    // Only adapters with IPEnabled true contribute; a null property makes the
                    // unboxing cast throw, which ends in the catch and its fixed-byte fallback.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        string str = mo["MacAddress"].ToString();
                        byte[] tmpBuf = System.Text.Encoding.Default.GetBytes(str);
                        // Addresses are written back to back with no separator, so two
                        // 17-character addresses give 34 bytes. Output longer than dwSerial makes
                        // Array.Copy throw, which also ends in the fallback.
                        Array.Copy(tmpBuf, 0, dwSerial, start, tmpBuf.Length);
                        start += tmpBuf.Length;
                    }
                }

                // Zero bytes means no IP-enabled adapter was found; the fixed 16 bytes are used
                // instead, so the caller always gets a non-empty segment.
                if (start == 0)
                {
                    return this.GetDumpSn(dwSerial, uMaxSerialLen);
                }

                return (uint)start;
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetMAC() - Exception:{0}", ex.ToString()));
                // Failures are logged and replaced by the same 16 bytes as the empty case, so the
                // return value cannot tell a failed query from an empty one.
                return this.GetDumpSn(dwSerial, uMaxSerialLen);
            }
        }
        

        /// <summary>
        /// 得到Mac地址
        /// </summary>
        /// <returns></returns>
        public string GetMAC()
        {
            try
            {
                StringBuilder sn = new StringBuilder();
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc2 = mc.GetInstances();

                foreach (ManagementObject mo in moc2)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        // AppendLine puts each address on its own line, so a non-empty result ends
                        // with a line break.
                        sn.AppendLine(mo["MacAddress"].ToString());
                    }
                }

                if (sn.Length == 0)
                {
                    // This text marks "nothing found", while the catch below returns a different
                    // text for "query failed"; the byte getters cannot tell these two cases apart.
                    return "GetMAC Null";
                }

                return sn.ToString();
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetMAC() - Exception:{0}", ex.ToString()));
                return "GetMAC Error";
            }
        }

        /// <summary>
        /// 得到硬盘序列号
        /// </summary>
        /// <param name="dwSerial"></param>
        /// <param name="uMaxSerialLen"></param>
        /// <returns></returns>
        private uint GetHDSerialNum(byte[] dwSerial, uint uMaxSerialLen)
        {
            try
            {
                int start = 0; // copy的起始位置
                ManagementClass mc;
                mc = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // Reads each drive's Model property. A null value throws on ToString and sends
                    // control to the catch, which falls back to the fixed bytes.
                    string str = mo.Properties["Model"].Value.ToString();
                    byte[] tmpBuf = System.Text.Encoding.Default.GetBytes(str);
                    Array.Copy(tmpBuf, 0, dwSerial, start, tmpBuf.Length);
                    start += tmpBuf.Length;
                }

                // No drives enumerated gives the fixed 16-byte sequence instead of an empty
                // result.
                if (start == 0)
                {
                    return this.GetDumpSn(dwSerial, uMaxSerialLen);
                }

                return (uint)start;
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetHDSerialNum() - Exception:{0}", ex.ToString()));
                return this.GetDumpSn(dwSerial, uMaxSerialLen);
            }
        }

        /// <summary>
        /// 得到硬盘序列号
        /// </summary>
        /// <returns></returns>
        public string GetHDSerialNum()
        {
            try
            {
                StringBuilder sn=new StringBuilder();
                ManagementClass mc;
                mc = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // Uses the same Model property as the byte version, one drive per line.
                    sn.AppendLine(mo.Properties["Model"].Value.ToString());
                }

                if (sn.Length == 0)
                {
                    return "GetHDSerialNum Null";
                }

                return sn.ToString();
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetHDSerialNum() - Exception:{0}", ex.ToString()));
                return "GetHDSerialNum Error";
            }
        }
        
        /// <summary>
        /// 得到CPU序列号
        /// </summary>
        /// <param name="dwSerial"></param>
        /// <param name="uMaxSerialLen"></param>
        /// <returns></returns>
        private uint GetCPUID(byte[] dwSerial, uint uMaxSerialLen)
        {
            try
            {
                int start = 0; // copy的起始位置
                ManagementClass mc;
                mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // With several Win32_Processor instances, all their IDs are appended in
                    // enumeration order without separators.
                    string str = mo.Properties["ProcessorId"].Value.ToString();
                    byte[] tmpBuf = System.Text.Encoding.Default.GetBytes(str);
                    Array.Copy(tmpBuf, 0, dwSerial, start, tmpBuf.Length);
                    start += tmpBuf.Length;
                }
                // An empty processor list falls back to the fixed 16 bytes, like the other byte
                // getters.
                if (start == 0)
                {
                    return this.GetDumpSn(dwSerial, uMaxSerialLen);
                }

                return (uint)start;
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetCPUID() - Exception:{0}", ex.ToString()));
                return this.GetDumpSn(dwSerial, uMaxSerialLen);
            }
        }
        
        /// <summary>
        /// 得到CPU序列号
        /// </summary>
        /// <returns></returns>
        public string GetCPUID()
        {
            try
            {
                StringBuilder sn = new StringBuilder();
                ManagementClass mc;
                mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // One ProcessorId per line, in enumeration order.
                    sn.AppendLine(mo.Properties["ProcessorId"].Value.ToString());
                }

                if (sn.Length == 0)
                {
                    return "GetCPUID Null";
                }

                return sn.ToString();
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetCPUID() - Exception:{0}", ex.ToString()));
                return "GetCPUID Error";
            }
        }
        
        /// <summary>
        /// 得到主板序列号
        /// </summary>
        /// <param name="dwSerial"></param>
        /// <param name="uMaxSerialLen"></param>
        /// <returns></returns>
        private uint GetBOISsn(byte[] dwSerial, uint uMaxSerialLen)
        {
            try
            {
                int start = 0; // copy的起始位置
                ManagementClass mc;
                mc = new ManagementClass("Win32_BaseBoard");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // These bytes become the last segment of MakeComputerKey's buffer; a null
                    // SerialNumber throws and falls back to the fixed bytes.
                    string str = mo.Properties["SerialNumber"].Value.ToString();
                    byte[] tmpBuf = System.Text.Encoding.Default.GetBytes(str);
                    Array.Copy(tmpBuf, 0, dwSerial, start, tmpBuf.Length);
                    start += tmpBuf.Length;
                }
                if (start == 0)
                {
                    return this.GetDumpSn(dwSerial, uMaxSerialLen);
                }

                return (uint)start;
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetBOISsn() - Exception:{0}", ex.ToString()));
                return this.GetDumpSn(dwSerial, uMaxSerialLen);
            }
        }
        
        /// <summary>
        /// 得到主板序列号
        /// </summary>
        /// <returns></returns>
        public string GetBOISsn()
        {
            try
            {
                StringBuilder sn = new StringBuilder();
                ManagementClass mc;
                mc = new ManagementClass("Win32_BaseBoard");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // One board serial number per line.
                    sn.AppendLine(mo.Properties["SerialNumber"].Value.ToString());
                }
                
                if (sn.Length == 0)
                {
                    return "GetBOISsn Null";
                }

                return sn.ToString();
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("ComputerInfo.GetBOISsn() - Exception:{0}", ex.ToString()));
                return "GetBOISsn Error";
            }
        }
        
        /// <summary>
        /// 得到固定序列号
        /// </summary>
        /// <param name="dwSerial"></param>
        /// <param name="uMaxSerialLen"></param>
        /// <returns></returns>
        private uint GetDumpSn(byte[] dwSerial, uint uMaxSerialLen)
        {
            // The literal is longer than 16 characters, and only its first 16 encoded bytes are
            // copied. dwSerial must hold at least 16 bytes; uMaxSerialLen is not consulted.
            string str = "12345678910111213141516";
            byte[] tmpStr = System.Text.Encoding.Default.GetBytes(str);

            // Only the first 16 bytes are used.
            uint nSP = 16;

            // Copy it.
            Array.Copy(tmpStr, dwSerial, nSP);

            // This is always 16, the segment length every WMI byte getter falls back to.
            return nSP;
        }
    }
}
