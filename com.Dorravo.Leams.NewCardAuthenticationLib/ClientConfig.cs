/*
 * Holds the client's persisted settings: server and gateway addresses, thread-pool and
 * remote-control listener parameters, registered card numbers, user and admin card lists, a
 * three-byte code, ARP and status-report options, and the list of controlled programs. The
 * constructor sets defaults. ParseXml then overwrites them from a WelbeVia XML element, and
 * BuildXml writes them back in the same element and attribute format that ParseXml reads. The
 * registry methods change the in-memory lists and return the result of the inherited Save. An
 * address of 0 is written and read as the token INADDR_ANY.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class ClientConfig : XmlConfig,IRemoteControlServerStore
    {
        #region private 变量
        private Int64 __serverIP;												// 服务器ip地址
        private Int32 __serverPort;												// 服务器端口
        private Int32 __waitAnswerTimeout;										// 等待接收回应的时间

        private Int64 __gateway = 0;											// 默认网关
        private String __adminName;												// 管理员名称
        private String __adminPassword;											// 管理员密码
        
        private ThreadPoolConfig __threadPoolConfig;							// 线程池设置
        private UDPServerConfig __remoteCtrlServerConfig;						// 远程连接服务器设置

        /// <summary>
        /// The ten positions 0..9 are addressed directly by CardRegistry, ParseXml and BuildXml.
        /// When saved, the first zero entry ends the list.
        /// </summary>
        private CARDREGISTRY __cards;											// 登记的加密狗中有效的卡号
        private UserCards __userCards;											// 存放为卡配置的用户名
        /// <summary>
        /// This one instance is kept for the object's lifetime. The AdminUserCards setter and
        /// AdminUserCardRegistry pass new values to Init on it instead of replacing the reference.
        /// </summary>
        private ADMINUSERCARDREGISTRY __adminUserCards;	                        // 超级用户名单

        private WelbeViaCtrlMode __ctrlMode;                                   // 主机控制方式
        private WelbeViaSample __sampleMode;                                   // 主机抽查模式

        private Boolean __useDHCP;												// 是否使用EC卡ID号重新分配IP
        /// <summary>
        /// Allocated with three bytes in the constructor. DHCPCode and DHCPCodeArrayString write
        /// into it in place and never resize it, so its length stays 3.
        /// </summary>
        private Byte[] __DHCPCodeArray;											// 存放用来重新分配的EC卡Id号

        private Boolean __isForceLogoff;                                        // 是否启用强制登出功能
        private Boolean __isForceClose;                                         // 是否启用强制关闭应用程序功能
        private Int32 __forceLogoffMinute;										// 强制登出等待分钟数
        private Int32 __alarmMinute;											// 弹出警告等待分钟数
        private Int32 __forceCloseMinute;										// 强制关闭等待分钟数

        private Boolean	__sendArpServer;										// 是否使用主机的工作状态
        private Int32 __sendLogStatusSecond;									// 向服务端反馈自己的运行状态的时间

        /// <summary>
        /// ParseXml replaces this with a fresh array on every parse. BuildXml writes entries only
        /// until the first one with an empty File.
        /// </summary>
        Controller[] _controller;                                                // 受控程序部分
        #region 提供外部访问的属性
        public Int64 ServerIP
        {
            get
            {
                return __serverIP;
            }
            set
            {
                __serverIP = value;
            }
        }

        public String ServerIPToString
        {
            get
            {
                // A value of 0 is shown as INADDR_ANY, the same token ParseXml turns back into 0.
                return (__serverIP == 0 ? "INADDR_ANY" : UDPFrameworkLib.SocketAddr.ToString(__serverIP));
            }
        }

        public Int32 ServerPort
        {
            get
            {
                return __serverPort;
            }
            set
            {
                __serverPort = value;
            }
        }

        public Int32 WaitAnswerTimeout
        {
            get
            {
                return __waitAnswerTimeout;
            }
            set
            {
                __waitAnswerTimeout = value;
            }
        }

        public Int64 Gateway
        {
            get
            {
                return __gateway;
            }
            set
            {
                __gateway = value;
            }
        }

        public String GatewayToString
        {
            get
            {
                // Uses the same 0 ⇄ INADDR_ANY convention as ServerIPToString.
                return (__gateway == 0 ? "INADDR_ANY" : UDPFrameworkLib.SocketAddr.ToString(__gateway));
            }
        }

        public String AdminName
        {
            get
            {
                return __adminName;
            }
            set
            {
                __adminName = value;
            }
        }

        public String AdminPassword
        {
            get
            {
                return __adminPassword;
            }
            set
            {
                __adminPassword = value;
            }
        }

        public ThreadPoolConfig ThreadPoolConfig
        {
            get 
			{ 
				return __threadPoolConfig; 
			}
            set 
			{ 
				__threadPoolConfig = value; 
			}
        }

        public UDPServerConfig RemoteCtrlServerConfig
        {
            get
            {
                return __remoteCtrlServerConfig;
            }

            set
            {
                __remoteCtrlServerConfig = value;
            }
        }

        public CARDREGISTRY Cards
        {
            get 
			{ 
				return __cards; 
			}
            set 
			{ 
				__cards = value; 
			}
        }

        public UserCards UserCards
        {
            get 
			{ 
				return __userCards; 
			}
            set 
			{ 
				__userCards = value; 
			}
        }

        public ADMINUSERCARDREGISTRY AdminUserCards
        {
            get 
			{
                return __adminUserCards; 
			}
            set 
			{
                // Copies value into the existing registry through Init rather than storing the
                // given object.
                __adminUserCards.Init(value);
			}
        }

        public WelbeViaCtrlMode CtrlMode
        {
            get { return __ctrlMode; }
            set { __ctrlMode = value; }
        }

        public WelbeViaSample SampleMode
        {
            get { return __sampleMode; }
            set { __sampleMode = value; }
        }

        public Boolean UseDHCP
        {
            get
            {
                return __useDHCP;
            }
            set
            {
                __useDHCP = value;
            }
        }

        public String DHCPCode
        {
            get
            {
                // Decodes all three bytes. Zero padding left by the setter therefore comes back as
                // '\0' characters at the end of the string.
                return System.Text.Encoding.Default.GetString(__DHCPCodeArray);
            }
            set
            {
                // The text is encoded with the default code page, then truncated or zero-padded to
                // the fixed array length. For example, "AB" gives 2 bytes, which are copied with
                // the third byte cleared to 0, while "ABCD" keeps only its first 3 bytes.
                Byte[] str = System.Text.Encoding.Default.GetBytes(value);
                if (str.Length < __DHCPCodeArray.Length)
                {
                    Array.Copy(str, __DHCPCodeArray, str.Length);
                    Array.Clear(__DHCPCodeArray,str.Length,__DHCPCodeArray.Length-str.Length);
                }
                else
                    Array.Copy(str, __DHCPCodeArray, __DHCPCodeArray.Length);
            }
        }

        public Byte[] DHCPCodeArray
        {
            get
            {
                // Returns the field itself, not a copy, so a caller writing into it changes the
                // configuration. Callers get null while UseDHCP is false.
                if (UseDHCP == true)
                    return __DHCPCodeArray;
                return null;
            }
        }

        public Int32 DHCPCodeArrayLength
        {
            get
            {
                // Reports 0 while UseDHCP is false, matching the null from DHCPCodeArray.
                if (UseDHCP == true)
                    return __DHCPCodeArray.Length;
                return 0;
            }
        }

        /// <summary>
        /// Serialises the code bytes as decimal numbers joined by ';', the form used by the
        /// UniqueCode value attribute in ParseXml and BuildXml.
        /// </summary>
        private String DHCPCodeArrayString
        {
            get
            {
                StringBuilder buffer = new StringBuilder();
                foreach (Byte b in __DHCPCodeArray)
                {
                    if (buffer.Length > 0) buffer.Append(";");
                    // For bytes {1, 2, 3} the result is "1;2;3". Zero bytes are written too, so a
                    // cleared array gives "0;0;0".
                    buffer.AppendFormat("{0}", b);
                }
                return buffer.ToString();
            }

            set
            {
                // Convert.ToByte throws on any entry that is not a number in 0..255.
                String[] str = value.Split(new Char[] { ';' });
                Int32 nLoop;

                // Parsing stops at the array length, so extra entries are ignored. An empty entry
                // skips its position and leaves the byte already there. For example, "7;;9" sets
                // bytes 0 and 2 and leaves byte 1 unchanged.
                for (nLoop = 0; nLoop < str.Length && nLoop < __DHCPCodeArray.Length; ++nLoop)
                {
                    if (str[nLoop] != "")
                    {
                        __DHCPCodeArray[nLoop]=Convert.ToByte(str[nLoop]);
                    }
                }

                // Positions past the last supplied entry are zeroed, so "5" yields {5, 0, 0}.
                for (;nLoop < __DHCPCodeArray.Length; ++nLoop)
                {
                    __DHCPCodeArray[nLoop] = 0;
                }
            }
        }
        public Boolean SendArpServer
        {
            get
            {
                return __sendArpServer;
            }
            set
            {
                __sendArpServer = value;
            }
        }
        public Int32 SendLogStatusSecond
        {
            get 
			{ 
				return __sendLogStatusSecond; 
			}
            set 
			{ 
				__sendLogStatusSecond = value; 
			}
        }
        /// <summary>
        /// 受控程序
        /// </summary>
        public Controller[] Controllers
        {
            get
            {
                return _controller;
            }
            set
            {
                _controller = value;
            }
        }

        #endregion 提供外部访问的属性
        #endregion private 变量

        #region 公有方法
        // 构造函数
        public ClientConfig(String filename)
            : base(filename)
        {
            // Defaults used when the XML lacks an element or attribute: server port 5103, a 2000
            // answer timeout, remote-control listener port 5104 and a 60-second status interval.
            __serverIP = 0;
            __serverPort = 5103;
            __waitAnswerTimeout = 2000;
            __gateway = 0;

            __adminName = "";
            __adminPassword = "";
            // These two fields are initialised through Init on the field itself, without a new
            // instance being assigned first.
            __threadPoolConfig.Init();
            __remoteCtrlServerConfig.Init();
            __remoteCtrlServerConfig.PortToListenOn = 5104;
            __cards = new CARDREGISTRY();
            __cards.Init();

            __userCards = new UserCards();
            __adminUserCards = new ADMINUSERCARDREGISTRY();                
            __adminUserCards.Init();

            __ctrlMode = WelbeViaCtrlMode.LOGON;
            __sampleMode = WelbeViaSample.SAMPLE_NO;

            __useDHCP = false;
            // Fixes the code length at three bytes for the rest of the object's life.
            __DHCPCodeArray = new Byte[3];
            __isForceLogoff = false;
            __isForceClose = false;

            __forceLogoffMinute = 0;
            __forceCloseMinute = 0;
            __alarmMinute = 0;

            __sendArpServer = false;
            __sendLogStatusSecond = 60;
            // An empty array rather than null, so BuildXml can read its Length before any
            // Controllers element has been parsed.
            _controller = new Controller[0];
        }

        /// <summary>
        /// 设置登录界面显示的用户卡列表
        /// </summary>
        /// <param name="userCards"></param>
        /// <returns></returns>
        public Boolean SetUserCrads(UserCards userCards)
        {
            // Copies the given list into the held collection through Init, then persists the whole
            // configuration. The return value is Save's result.
            __userCards.Init(userCards);

            return Save();
        }
        /// <summary>
        /// 获取登录界面显示的用户卡列表
        /// </summary>
        /// <param name="userCards"></param>
        /// <returns></returns>
        public Boolean GetUserCrads(UserCards userCards)
        {
            // Fills the caller's object from the held list. The return is unconditionally true.
            userCards.Init(__userCards);

            return true;
        }

        /// <summary>
        /// 登记可用的硬件加密设备
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public Boolean CardRegistry(CARDREGISTRY cards)
        {
            // Replacing the registered cards also rebuilds the admin registry. The registry is
            // re-initialised, then its slots 0..9 take the card numbers of registered cards 0..9
            // in the same positions. This requires both arrays to have at least ten entries.
            __cards.Init(cards);
            __adminUserCards.Init();
            for (int nLoop = 0; nLoop < 10; ++nLoop)
            {
                __adminUserCards.cards[nLoop].card = __cards.cards[nLoop];
            }

            return Save();
        }
        /// <summary>
        /// 获取登记的硬件加密设备
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public Boolean GetCardReg(ref CARDREGISTRY cards)
        {
            // Copies into the caller's registry through its Init. The return is unconditionally
            // true.
            cards.Init(__cards);

            return true;
        }

        public bool AppendAdminUserCard(UInt16 nextAdminUserCardNo, UInt16 totalAdminUserCards,Byte[] buffer)
        {
            // A starting slot of 0 begins a new list, so every admin slot is reset to its default
            // before filling. Any other start appends from that slot and leaves earlier slots as
            // they are.
            if (nextAdminUserCardNo == 0)
                Array.Clear(__adminUserCards.cards, 0, __adminUserCards.cards.Length);

            // Each record in buffer is a 4-byte card number in machine byte order, then a
            // NUL-terminated name, then a NUL-terminated password. For example, with bytes 01 00
            // 00 00 'A' 00 'p' 00 the card is 1, the name runs from byte 4 to the NUL at 5, and
            // the password runs from 6 to the NUL at 7. The next record then starts at byte 8.
            Int32 nLen=sizeof(UInt32);
            int nbase = 0;
            int current = nextAdminUserCardNo;

            // Stops after totalAdminUserCards records or when the slots run out, whichever comes
            // first.
            for (int nLoop = 0; nLoop < totalAdminUserCards && current < __adminUserCards.cards.Length;++nLoop,++current)
            {
                UInt32 card = BitConverter.ToUInt32(buffer, nbase);
                // A zero card number ends the batch early.
                if (card == 0)
                {
                    break;
                }
                nbase += nLen;

                int index = 0;
                for (int i = nbase; i < buffer.Length; ++i)
                {
                    if (buffer[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
                // A terminator can never be found at position 0 because the search starts after
                // the 4-byte card. An index of 0 therefore means no NUL was found, and the batch
                // stops.
                if (index == 0)
                {
                    break;
                }
                Byte[] strArr = new Byte[index - nbase];
                Array.Copy(buffer, nbase, strArr, 0, index - nbase);

                String strName= System.Text.Encoding.Default.GetString(strArr);

                // Skips past the name's NUL so the password search starts at its first byte.
                nbase = index+1;

                index = 0;
                for (int i = nbase; i < buffer.Length; ++i)
                {
                    if (buffer[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
                if (index == 0)
                {
                    break;
                }
                Byte[] strPwdArr = new Byte[index - nbase];
                Array.Copy(buffer, nbase, strPwdArr, 0, index - nbase);

                String strPwd = System.Text.Encoding.Default.GetString(strPwdArr);

                nbase = index + 1;

                // A slot is written only after card, name and password have all decoded. A record
                // cut short leaves its slot untouched.
                __adminUserCards.cards[current].card = card;
                __adminUserCards.cards[current].userName = strName;
                __adminUserCards.cards[current].password = strPwd;
            }

            // Saves even when the loop stopped early, so records decoded before the stop are kept.
            return Save();
        }
        /// <summary>
        /// 登记超级用户卡
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public Boolean AdminUserCardRegistry(ADMINUSERCARDREGISTRY cards)
        {
			// Copies the whole registry through Init, then persists it.
			__adminUserCards.Init(cards);
            return Save();
        }

        #endregion 公有方法

        #region 私有方法
        /// <summary>
        /// Runs only for a root element named WelbeVia. Each child is matched by name, and a
        /// missing attribute leaves the current value, whether a constructor default or an earlier
        /// assignment, in place.
        /// </summary>
        protected override void ParseXml(XmlNode n) // 分析配置XML串
        {
            if (n.Name == "WelbeVia")
            {
                // CtrlMode and Sample are reset to their defaults on every parse. Only the value 1
                // selects LOCKSCR or SAMPLE_YES, and any other number keeps the default.
                __ctrlMode=WelbeViaCtrlMode.LOGON;
                XmlNode attr1 = n.SelectSingleNode("@CtrlMode");
                if (attr1 != null)
                {
                    if (Convert.ToUInt32(attr1.Value) == 1)
                        __ctrlMode = WelbeViaCtrlMode.LOCKSCR;
                }
                __sampleMode = WelbeViaSample.SAMPLE_NO;
                attr1 = n.SelectSingleNode("@Sample");
                if (attr1 != null)
                {
                    if (Convert.ToUInt32(attr1.Value) == 1)
                        __sampleMode = WelbeViaSample.SAMPLE_YES;
                }

                XmlNode node2;
                XmlNode attr2;

                // Controllers are collected here across the whole child loop and assigned once
                // after it.
                List<Controller> controllist = new List<Controller>();

                for (Int32 nLoop = 0; nLoop < n.ChildNodes.Count; ++nLoop)
                {
                    node2 = n.ChildNodes[nLoop];
                    
                    if (node2.Name == "Server")
                    {
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@ip");
                        if (attr2 != null)
                        {
                            // INADDR_ANY is the textual form of address 0. Anything else is
                            // converted with SocketAddr.IPToLong.
                            if (attr2.Value == "INADDR_ANY")
                                __serverIP = 0;
                            else
                                __serverIP = UDPFrameworkLib.SocketAddr.IPToLong(attr2.Value);
                        }
                        //===============================================================
                        attr2 = node2.SelectSingleNode("@port");
                        if (attr2 != null)
                            __serverPort = Convert.ToInt32(attr2.Value);                    
                        //===============================================================
                        attr2 = node2.SelectSingleNode("@adminName");
                        if (attr2 != null)
                            __adminName = attr2.Value;
                        //===============================================================
                        attr2 = node2.SelectSingleNode("@adminPassword");
                        if (attr2 != null)
                            __adminPassword = attr2.Value;
                        //===============================================================
                        attr2 = node2.SelectSingleNode("@timeout");
                        if (attr2 != null)
                            __waitAnswerTimeout = Convert.ToInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@gateway");
                        if (attr2 != null)
                        {
                            if (attr2.Value == "INADDR_ANY")
                                __gateway = 0;
                            else
                                __gateway = UDPFrameworkLib.SocketAddr.IPToLong(attr2.Value);
                        }
                    }
                    else if (node2.Name == "ThreadPool")
                    {
                        attr2 = node2.SelectSingleNode("@initialThreads");
                        if (attr2 != null)
                            __threadPoolConfig.InitialThreads = Convert.ToInt32(attr2.Value);
                        //===============================================================
                        attr2 = node2.SelectSingleNode("@minThreads");
                        if (attr2 != null)
                            __threadPoolConfig.MinThreads = Convert.ToInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@maxThreads");
                        if (attr2 != null)
                            __threadPoolConfig.MaxThreads = Convert.ToInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@maxDormantThreads");
                        if (attr2 != null)
                            __threadPoolConfig.MaxDormantThreads = Convert.ToInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@poolMaintPeriod");
                        if (attr2 != null)
                            __threadPoolConfig.PoolMaintPeriod = Convert.ToInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@dispatchTimeout");
                        if (attr2 != null)
                            __threadPoolConfig.DispatchTimeout = Convert.ToInt32(attr2.Value);
                        //		=======================================================
                        attr2 = node2.SelectSingleNode("@maxThreadsDispatchTimeout");
                        if (attr2 != null)
                            __threadPoolConfig.MaxThreadsDispatchTimeout = Convert.ToInt32(attr2.Value);

                    }
                    else if (node2.Name == "RemoteCtrlServer")
                    {
                        attr2 = node2.SelectSingleNode("@addressToListenOn");
                        if (attr2 != null)
                        {
                            if (attr2.Value == "INADDR_ANY")
                                __remoteCtrlServerConfig.AddressToListenOn = 0;
                            else
                                __remoteCtrlServerConfig.AddressToListenOn = UDPFrameworkLib.SocketAddr.IPToLong(attr2.Value);
                        }

                        attr2 = node2.SelectSingleNode("@portToListenOn");
                        if (attr2 != null)
                            __remoteCtrlServerConfig.PortToListenOn = Convert.ToInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@maxFreeBuffers");
                        if (attr2 != null)
                            __remoteCtrlServerConfig.MaxFreeBuffers = Convert.ToUInt32(attr2.Value);
                        // ==============================================================
                        attr2 = node2.SelectSingleNode("@bufferSize");
                        if (attr2 != null)
                            __remoteCtrlServerConfig.BufferSize = Convert.ToUInt32(attr2.Value);
                    }
                    else if (node2.Name == "CardReg")
                    {
                        // The attribute is a ';'-separated list of up to ten card numbers. An
                        // empty entry keeps the number already at that position, and positions
                        // past the list are zeroed. If the attribute is absent, the registry is
                        // left entirely unchanged.
                        attr2 = node2.SelectSingleNode("@cards");
                        if (attr2 != null)
                        {
                            String str = attr2.Value;
                            String[] arr = str.Split(new Char[] { ';' });

                            int nLoop2;

                            for (nLoop2 = 0; nLoop2 < arr.Length && nLoop2 < 10; ++nLoop2)
                            {
                                if (arr[nLoop2] != "")
                                {
                                    UInt32 card = Convert.ToUInt32(arr[nLoop2]);
                                    if (card == 0)
                                        card = 0;
                                    __cards.cards[nLoop2]=card;
                                }
                            }
                            for (; nLoop2 < 10; ++nLoop2)
                            {
                                 __cards.cards[nLoop2] = 0;
                            }
                        }
                    }
                    else if (node2.Name == "UserCards")
                    {
                        // Entries are added to the existing user-card collection without clearing
                        // it first. A User element missing either its card or its name is skipped.
                        for (Int32 nLoop2 = 0; nLoop2 < node2.ChildNodes.Count; ++nLoop2)
                        {
                            XmlNode node3 = node2.ChildNodes[nLoop2];
                            if (node3.Name == "User")
                            {
                                UInt32 dwCard=0;
                                attr2 = node3.SelectSingleNode("@card");
                                if (attr2 != null)
                                    dwCard=Convert.ToUInt32(attr2.Value);
                                else
                                    continue;

                                attr2 = node3.SelectSingleNode("@name");
                                if (attr2 != null)
                                    __userCards.Add(dwCard, attr2.Value);
                            }
                        }
                    }
                    else if (node2.Name == "AdminUserCards")
                    {
                        // The slot written is the child's position among all children of
                        // AdminUserCards, not a count of Admin elements. A non-Admin child
                        // therefore leaves its slot unchanged, and an Admin without a card
                        // attribute is skipped.
                        for (int nLoop2 = 0; nLoop2 < node2.ChildNodes.Count; ++nLoop2)
                        {
                            XmlNode node3 = node2.ChildNodes[nLoop2];
                            if (node3.Name == "Admin")
                            {
                                attr2 = node3.SelectSingleNode("@card");
                                if (attr2 != null)
                                    __adminUserCards.cards[nLoop2].card=Convert.ToUInt32(attr2.Value);
                                else
                                    continue;

                                attr2 = node3.SelectSingleNode("@name");
                                if (attr2 != null)
                                {
                                    __adminUserCards.cards[nLoop2].userName = attr2.Value;
                                }

                                attr2 = node3.SelectSingleNode("@password");
                                if (attr2 != null)
                                {
                                    __adminUserCards.cards[nLoop2].password = attr2.Value;
                                }
                            }
                        }
                    }
                    else if (node2.Name == "UniqueCode")
                    {
                        // Only use="1" turns the code on. Any other number turns it off.
                        attr2 = node2.SelectSingleNode("@use");
                        if (attr2 != null)
                        {
                            if (Convert.ToUInt32(attr2.Value) == 1)
                                UseDHCP = true;
                            else
                                UseDHCP = false;
                        }

                        // Decoded through DHCPCodeArrayString, which fills the three code bytes
                        // and zeroes any that are not listed.
                        attr2 = node2.SelectSingleNode("@value");
                        if (attr2 != null)
                            DHCPCodeArrayString = attr2.Value;
                    }
                    else if (node2.Name == "ARP")
                    {
                        attr2 = node2.SelectSingleNode("@use");
                        if (attr2 != null)
                        {
                            // Only use="1" enables SendArpServer. Any other number disables it.
                            if (Convert.ToInt32(attr2.Value) == 1)
                                SendArpServer = true;
                            else
                                SendArpServer = false;
                        }
                    }
                    else if (node2.Name == "CheckLogStatus")
                    {
                        attr2 = node2.SelectSingleNode("@second");
                        if (attr2 != null)
                            SendLogStatusSecond = Convert.ToInt32(attr2.Value);
                    }
                    else if (node2.Name == "Controllers")
                    {
                        // A Controller element is kept only when it has both controllerType and
                        // file. Otherwise it is skipped.
                        for (int nLoop2 = 0; nLoop2 < node2.ChildNodes.Count; ++nLoop2)
                        {
                            XmlNode node3 = node2.ChildNodes[nLoop2];
                            if (node3.Name == "Controller")
                            {
                                Controller controller = new Controller();

                                attr2 = node3.SelectSingleNode("@controllerType");
                                if (attr2 != null)
                                {
                                    // The number is cast straight to ControllerType without
                                    // checking it against the enum's defined values.
                                    controller.ControllerType = (ControllerType)Convert.ToUInt32(attr2.Value);
                                }
                                else
                                    continue;

                                attr2 = node3.SelectSingleNode("@file");
                                if (attr2 != null)
                                {
                                    controller.File = attr2.Value;
                                }
                                else
                                    continue;

                                controllist.Add(controller);

                            }
                        }
                    }
                }
                // Assigned even when no Controllers element was present, in which case the list
                // becomes empty.
                _controller = controllist.ToArray();
            }
        }

        protected override void BuildXml(out StringBuilder xml) // 构造配置XML串
        {
            // Produces the layout ParseXml reads: a WelbeVia root with one child element per
            // group. Each line ends in CRLF and each child is indented with tabs.
            xml = new StringBuilder();

            // Writes 1/0 in the same form ParseXml maps back to LOCKSCR/SAMPLE_YES or the
            // defaults.
            xml.AppendFormat("<WelbeVia CtrlMode=\"{0}\" Sample=\"{1}\">\r\n",
                __ctrlMode == WelbeViaCtrlMode.LOCKSCR ? 1 : 0,
                __sampleMode == WelbeViaSample.SAMPLE_YES ? 1 : 0);

            //========================================================================================
            xml.AppendFormat("\t<Server ip=\"{0}\" port=\"{1}\" timeout=\"{2}\" adminName=\"{3}\" adminPassword=\"{4}\" gateway=\"{5}\" />\r\n",
                __serverIP == 0 ? "INADDR_ANY" : UDPFrameworkLib.SocketAddr.ToString(__serverIP),
                __serverPort,
                __waitAnswerTimeout,
                __adminName,
                __adminPassword,
                __gateway == 0 ? "INADDR_ANY" : UDPFrameworkLib.SocketAddr.ToString(__gateway));
            //========================================================================================
            xml.AppendFormat("\t<ThreadPool initialThreads=\"{0}\" minThreads=\"{1}\" maxThreads=\"{2}\" maxDormantThreads=\"{3}\" poolMaintPeriod=\"{4}\" dispatchTimeout=\"{5}\" maxThreadsDispatchTimeout=\"{6}\" />\r\n",
                __threadPoolConfig.InitialThreads,
                __threadPoolConfig.MinThreads,
                __threadPoolConfig.MaxThreads,
                __threadPoolConfig.MaxDormantThreads,
                __threadPoolConfig.PoolMaintPeriod,
                __threadPoolConfig.DispatchTimeout,
                __threadPoolConfig.MaxThreadsDispatchTimeout);
            // ========================================================================================
            xml.AppendFormat("\t<RemoteCtrlServer addressToListenOn=\"{0}\" portToListenOn=\"{1}\" maxFreeBuffers=\"{2}\" bufferSize=\"{3}\" />\r\n",
                __remoteCtrlServerConfig.AddressToListenOn == 0 ? "INADDR_ANY" : UDPFrameworkLib.SocketAddr.ToString(__remoteCtrlServerConfig.AddressToListenOn),
                __remoteCtrlServerConfig.PortToListenOn,
                __remoteCtrlServerConfig.MaxFreeBuffers,
                __remoteCtrlServerConfig.BufferSize);
            // ========================================================================================
            String cardstr = "";
            for (int nLoop = 0; nLoop < 10; ++nLoop)
            {
                // Writing stops at the first zero, so numbers after a gap are not saved. For
                // example, cards {11, 22, 0, 33} are written as "11;22", and reloading then zeroes
                // positions 2..9.
                if (__cards.cards[nLoop] == 0)
                {
                    break;  //将值为0的卡信息排除
                }
                if (cardstr.Length > 0) cardstr += ";";
                cardstr += __cards.cards[nLoop].ToString();
            }
            xml.AppendFormat("\t<CardReg cards=\"{0}\" />\r\n", cardstr);
            // ========================================================================================
            xml.AppendFormat("\t<UserCards>\r\n");
            foreach (UInt32 dwCard in __userCards.UserCardList.Keys)
            {
                // The user name is escaped with SecurityElement.Escape so characters such as
                // quotes or '<' stay valid inside the attribute.
                xml.AppendFormat("\t\t<User card=\"{0}\" name=\"{1}\" />\r\n", dwCard, System.Security.SecurityElement.Escape(__userCards.UserCardList[dwCard]));
            }
            xml.AppendFormat("\t</UserCards>\r\n");
            // ========================================================================================
            xml.Append("\t<AdminUserCards>\r\n");
            for (int nLoop = 0; nLoop < __adminUserCards.cards.Length; ++nLoop)
            {
                // Like the card list, admin entries are written only up to the first slot whose
                // card is 0.
                if (__adminUserCards.cards[nLoop].card == 0)
                {
                    break;
                }
                xml.AppendFormat("\t\t<Admin card=\"{0}\" name=\"{1}\" password=\"{2}\" />\r\n",
                    __adminUserCards.cards[nLoop].card,
                    System.Security.SecurityElement.Escape(__adminUserCards.cards[nLoop].userName),
                    System.Security.SecurityElement.Escape(__adminUserCards.cards[nLoop].password));
            }
            xml.Append("\t</AdminUserCards>\r\n");
            // ========================================================================================
            xml.AppendFormat("\t<UniqueCode use=\"{0}\" value=\"{1}\" />\r\n",
                (UseDHCP == true ? 1 : 0),
                DHCPCodeArrayString);
            // ========================================================================================
            xml.AppendFormat("\t<ARP use=\"{0}\" />\r\n",
                SendArpServer==true ? 1 : 0);
            // The value is written back unchanged for ParseXml's CheckLogStatus branch.
            xml.AppendFormat("\t<CheckLogStatus second=\"{0}\" />\r\n",
                SendLogStatusSecond);
            //=========================================================================================
            xml.Append("\t<Controllers>\r\n");
            for (int nLoop = 0; nLoop < _controller.Length; ++nLoop)
            {
                // An empty or null File ends the list. Controllers after it are not written.
                if (String.IsNullOrEmpty(_controller[nLoop].File))
                {
                    break;
                }
                // The type is written as its integer value, matching the numeric cast done when
                // parsing.
                xml.AppendFormat("\t\t<Controller controllerType=\"{0}\" file=\"{1}\" />\r\n",
                    (int)_controller[nLoop].ControllerType,
                    _controller[nLoop].File);
            }
            xml.Append("\t</Controllers>\r\n");

            xml.Append("</WelbeVia>");
        }

        protected override void DisplayErrorText(String errMsg)
        {
            // Configuration errors are sent to the Output log.
            Output.OutputLog(errMsg);
        }
        #endregion 私有方法
    }
}
