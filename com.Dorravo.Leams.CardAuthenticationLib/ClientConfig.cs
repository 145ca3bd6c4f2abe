/*
 * Holds a client's settings in memory and converts them to and from an XML document with a
 * WelbeVia root element, through its ParseXml and BuildXml overrides of the XmlConfig base. The
 * constructor sets defaults. ParseXml then overwrites only the values whose elements and
 * attributes are present, and BuildXml writes each setting back out, so a file that leaves a
 * setting out gets the default on the next save. The card-registration methods change the
 * registry, user-card and admin-card collections held in fields, then call the base Save and
 * return its result. IP addresses are held as longs, and 0 is written and read as the token
 * INADDR_ANY.
 */
using System;
using System.Xml;
using System.Text;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;
using System.Collections.Generic;
using com.Dorravo.Leams.SoftACUDPLib;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// Client settings object. Its fields are filled by the constructor defaults and by ParseXml,
    /// serialized by BuildXml, and persisted through the base Save.
    /// </summary>
    public class ClientConfig : XmlConfig, IRemoteControlServerStore
    {
        /// <summary>
        /// Name of the configuration file. It is a bare name with no directory part.
        /// </summary>
        public static readonly string ConfigFileName = "welbeVia.config";

        /// <summary>
        /// Name of the local database file. No method shown here uses it.
        /// </summary>
        public static readonly string MdbFileName = "SoftLite.db";
        //二维码文件位置
        public static readonly string QRCodeFileName = AppDomain.CurrentDomain.BaseDirectory + "\\QRCode.jpg";
        //蓝牙二维码文件位置
        public static readonly string BLEQRCodeFile = AppDomain.CurrentDomain.BaseDirectory + "\\BLEQRCode.jpg";

        /// <summary>
        /// Local IP as a long. 0 means INADDR_ANY, both in the ToString properties and in the XML.
        /// </summary>
        private long __ip;
        /// <summary>
        /// Server IP as a long, read from and written to the ip attribute of the Server element. 0
        /// stands for INADDR_ANY.
        /// </summary>
        private long __serverIP;
        /// <summary>
        /// 服务器 IP
        /// </summary>
        public long IP
        {
            get { return __ip; }
            set { __ip = value; }
        }
        public long ServerIP
        {
            get { return __serverIP; }
            set { __serverIP = value; }
        }
        public string IPToString
        {
            get
            {
                // 0 is shown as the same INADDR_ANY token that ParseXml accepts for the IP
                // element, so the text round-trips.
                if (__ip != 0) return SocketAddr.ToString(__ip);
                else return "INADDR_ANY";
            }
        }
        public string ServerIPToString
        {
            get
            {
                // Mirrors the INADDR_ANY handling that ParseXml and BuildXml apply to the Server
                // ip attribute.
                if (__serverIP != 0) return SocketAddr.ToString(__serverIP);
                else return "INADDR_ANY";
            }
        }

        /// <summary>
        /// Defaults to 5103 in the constructor and is replaced by the port attribute of the Server
        /// element when present.
        /// </summary>
        int __serverPort;
        /// <summary>
        /// 服务器端口
        /// </summary>
        public int ServerPort
        {
            get { return __serverPort; }
            set { __serverPort = value; }
        }

        /// <summary>
        /// Defaults to 2000 ms. It is read from and written to the timeout attribute of the Server
        /// element.
        /// </summary>
        int __waitAnswerTimeout;
        /// <summary>
        /// 等待应答超时时间，单位MS
        /// </summary>
        public int WaitAnswerTimeout
        {
            get { return __waitAnswerTimeout; }
            set { __waitAnswerTimeout = value; }
        }

        /// <summary>
        /// 网关
        /// </summary>
        long __gateway;
        public long Gateway
        {
            get { return __gateway; }
            set { __gateway = value; }
        }
        public string GatewayToString
        {
            get
            {
                // A gateway of 0 is rendered as INADDR_ANY, matching the value BuildXml writes to
                // the gateway attribute.
                if (__gateway != 0) return SocketAddr.ToString(__gateway);
                else return "INADDR_ANY";
            }
        }

        /// <summary>
        /// Filled from the adminName and adminPassword attributes of the Server element. Both
        /// default to empty strings.
        /// </summary>
        string __adminName;
        string __adminPassword;

        /// <summary>
        /// 管理员登录ｉｄ
        /// </summary>
        public string AdminName
        {
            get { return __adminName; }
            set { __adminName = value; }
        }
        /// <summary>
        /// 管理员登录口令
        /// </summary>
        public string AdminPassword
        {
            get { return __adminPassword; }
            set { __adminPassword = value; }
        }

        /// <summary>
        /// 客户地址
        /// </summary>
        string __wxAddr;
        /// <summary>
        /// Set from the addr attribute of the WXOpen element. Defaults to an empty string.
        /// </summary>
        public string WxAddr
        {
            get { return __wxAddr; }
            set { __wxAddr = value; }
        }

        /// <summary>
        /// 学校码
        /// </summary>
        string __schoolCode;
        /// <summary>
        /// Set from the schoolCode attribute of the WXOpen element. Defaults to an empty string.
        /// </summary>
        public string SchoolCode
        {
            get { return __schoolCode; }
            set { __schoolCode = value; }
        }

        /// <summary>
        /// The constructor calls Init on this field without assigning it first. ParseXml then
        /// overwrites each attribute of the ThreadPool element one by one.
        /// </summary>
        ThreadPoolConfig __threadPoolConfig;
        /// <summary>
        /// 线程池配置
        /// </summary>
        public ThreadPoolConfig ThreadPoolConfig
        {
            get { return __threadPoolConfig; }
            set { __threadPoolConfig = value; }
        }

        /// <summary>
        /// The constructor initializes it with listen port 5104. ParseXml overrides its address,
        /// port and buffer settings from the RemoteCtrlServer element.
        /// </summary>
        UDPServerConfig __remoteCtrlServerConfig;
        /// <summary>
        /// 遥控服务器配置
        /// </summary>
        public UDPServerConfig RemoteCtrlServerConfig
        {
            get { return __remoteCtrlServerConfig; }
            set { __remoteCtrlServerConfig = value; }
        }

        /// <summary>
        /// Card numbers from the CardReg element. Only the first ten slots are read, written or
        /// copied into the admin cards.
        /// </summary>
        CARDREGISTRY __cards;
        /// <summary>
        /// 卡注册
        /// </summary>
        public CARDREGISTRY Cards
        {
            get { return __cards; }
            set { __cards = value; }
        }

        /// <summary>
        /// User card number to name map. ParseXml adds to it, and BuildXml writes every key of
        /// UserCardList.
        /// </summary>
        UserCards __userCards;
        /// <summary>
        /// 用户卡
        /// </summary>
        public UserCards UserCards
        {
            get { return __userCards; }
            set { __userCards = value; }
        }

        /// <summary>
        /// Admin card slots. Each slot holds a card number, user name and password, and a card of 0
        /// ends the list when BuildXml writes it.
        /// </summary>
        ADMINUSERCARDREGISTRY __adminUserCards;
        /// <summary>
        /// 非管理用户卡的管理员卡
        /// </summary>
        public ADMINUSERCARDREGISTRY AdminUserCards
        {
            get { return __adminUserCards; }
            // The setter does not replace the field. It calls Init on the existing instance with
            // the given value.
            set { __adminUserCards.Init(value); }
        }

        /// <summary>
        /// 控制模式
        /// </summary>
        WelbeViaCtrlMode __ctrlMode;
        /// <summary>
        /// Read from the CtrlMode attribute of the root element: 1 selects LOCKSCR, and any other
        /// value or a missing attribute selects LOGON.
        /// </summary>
        public WelbeViaCtrlMode CtrlMode
        {
            get { return __ctrlMode; }
            set { __ctrlMode = value; }
        }

        /// <summary>
        /// 是否是样例模式
        /// </summary>
        WelbeViaSample __sampleMode;
        /// <summary>
        /// Read from the Sample attribute of the root element: 1 selects SAMPLE_YES, and anything
        /// else selects SAMPLE_NO.
        /// </summary>
        public WelbeViaSample SampleMode
        {
            get { return __sampleMode; }
            set { __sampleMode = value; }
        }

        /// <summary>
        /// 是否采用DHCP方式
        /// 这里用唯一码代替DHCP,每个客户端的唯一码不一样。
        /// </summary>
        bool __useDHCP;
        /// <summary>
        /// Controls whether DHCPCodeArray and DHCPCodeArrayLength expose the code. When false they
        /// return null and 0.
        /// </summary>
        public bool UseDHCP
        {
            get { return __useDHCP; }
            set { __useDHCP = value; }
        }
        /// <summary>
        /// 唯一码
        /// </summary>
        byte[] __DHCPCodeArray;
        /// <summary>
        /// Exposes the 3-byte unique code as text, using the system default encoding in both
        /// directions.
        /// </summary>
        public string DHCPCode
        {
            get
            {
                // Decodes all three bytes, trailing zero bytes included. A code set from "AB"
                // therefore reads back as three characters, the last being a NUL character.
                return System.Text.Encoding.Default.GetString(__DHCPCodeArray);
            }
            set
            {
                // Zero-pads short input and truncates long input to the array length. For example,
                // "AB" gives 0x41, 0x42, 0 and "ABCD" keeps only the bytes of "ABC", assuming a
                // single-byte default encoding.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(value);
                if (bytes.Length < __DHCPCodeArray.Length)
                {
                    Array.Copy(bytes, __DHCPCodeArray, bytes.Length);
                    // Clears the remainder so bytes left from a longer earlier code do not
                    // survive.
                    Array.Clear(__DHCPCodeArray, bytes.Length, __DHCPCodeArray.Length - bytes.Length);
                }
                else
                {
                    Array.Copy(bytes, __DHCPCodeArray, __DHCPCodeArray.Length);
                }
            }
        }
        public byte[] DHCPCodeArray
        {
            get
            {
                // Returns the internal array itself, not a copy, so writes by a caller change the
                // stored code.
                if (UseDHCP)
                {
                    return __DHCPCodeArray;
                }
                else
                {
                    return null;
                }
            }
        }
        public int DHCPCodeArrayLength
        {
            get
            {
                if (UseDHCP)
                {
                    return __DHCPCodeArray.Length;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Text form of the unique code as decimal bytes separated by semicolons, e.g. bytes 1, 2,
        /// 3 become "1;2;3". It is the form stored in the value attribute of UniqueCode.
        /// </summary>
        string DHCPCodeArrayString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte val in __DHCPCodeArray)
                {
                    // A separator goes in only between values, so there is no leading or trailing
                    // semicolon.
                    if (sb.Length > 0) sb.Append(";");
                    sb.AppendFormat("{0}", val);
                }
                return sb.ToString();
            }
            set
            {
                // Parses up to three entries, and extra entries are ignored. "5" gives 5, 0, 0,
                // and in "7;;9" the empty middle entry leaves the previous byte in place.
                string[] codes = value.Split(new char[] { ';' });
                int i;
                for (i = 0; i < codes.Length && i < __DHCPCodeArray.Length; i++)
                {
                    // Convert.ToByte throws for text that is not a number from 0 to 255, and the
                    // exception propagates out of the setter.
                    if (codes[i] != "") __DHCPCodeArray[i] = Convert.ToByte(codes[i]);
                }
                // Zeros the slots that received no entry.
                for (; i < __DHCPCodeArray.Length; i++)
                {
                    __DHCPCodeArray[i] = 0;
                }
            }
        }
        bool __isForceLogoff;
        public bool IsForceLogoff {
            // Reports true only when the flag is set and the controller mode is LockScreen.
            // BuildXml writes the raw flag, so the saved value does not depend on the mode.
            get { return __isForceLogoff && _controllerMode == ControllerMode.LockScreen; } set { __isForceLogoff = value; }
        }
        bool __isForceClose;
        public bool IsForceClose {
            // Same rule as IsForceLogoff: the stored flag only counts in LockScreen controller
            // mode.
            get { return __isForceClose && _controllerMode == ControllerMode.LockScreen; } set { __isForceClose = value; }
        }
        /// <summary>
        /// Minute values from the logofftime, closetime and alarmtime attributes of ForceControl.
        /// All default to 0.
        /// </summary>
        int __forceLogoffMinute;
        public int ForceLogoffMinute {
            get { return __forceLogoffMinute; } set { __forceLogoffMinute = value; }
        }
        int __alarmMinute;
        public int AlarmMinute {
            get { return __alarmMinute; } set { __alarmMinute = value; }
        }
        int __forceCloseMinute;
        public int ForceCloseMinute {
            get { return __forceCloseMinute; } set { __forceCloseMinute = value; }
        }
        /// <summary>
        /// Read from the use attribute of the ARP element, where 1 means true.
        /// </summary>
        bool __sendArpServer;
        public bool SendArpServer {
            get { return __sendArpServer; } set { __sendArpServer = value; }
        }
        /// <summary>
        /// Interval in seconds from the CheckLogStatus element. Defaults to 60.
        /// </summary>
        int __sendLogStatusSecond;

        public int SendLogStatusSecond {
            get { return __sendLogStatusSecond; } set { __sendLogStatusSecond = value; }
        }
        /// <summary>
        /// Also gates IsForceLogoff and IsForceClose. Defaults to LockScreen and is set by casting
        /// the numeric value attribute.
        /// </summary>
        ControllerMode _controllerMode;
        public ControllerMode ControllerMode {
            get { return _controllerMode; } set { _controllerMode = value; }
        }
        /// <summary>
        /// Rebuilt on each parse from the Controllers element. Starts as an empty array rather than
        /// null.
        /// </summary>
        Controller[] _controller;
        public Controller[] Controllers {
            get { return _controller; } set { _controller = value; }
        }
        /// <summary>
        /// Read as a numeric value cast to NetModel. Defaults to NetModel.Net.
        /// </summary>
        NetModel _netModel;
        public NetModel NetModel{
            get{return _netModel;}set{_netModel = value;}
        }

        /// <summary>
        /// Starts as the installed UI language. A stored value of system is also replaced by that
        /// language during parsing.
        /// </summary>
        LanguageType _languageType;
        public LanguageType LanguageType
        {
            get { return _languageType; }
            set { _languageType = value; }
        }

        /// <summary>
        /// Read from and written to the bleQRCodeContent attribute of BLEOpen.
        /// </summary>
        string _bleQRCodeContent;//蓝牙二维码内容
        public string BleQRCodeContent
        {
            get { return _bleQRCodeContent; }
            set { _bleQRCodeContent = value; }
        }
        /// <summary>
        /// Read from and written to the bleCom attribute of BLEOpen.
        /// </summary>
        string _bleCom;//蓝牙串口
        public string BleCom
        {
            get { return _bleCom; }
            set { _bleCom = value; }
        }

        /// <summary>
        /// Passes the file name to XmlConfig, then assigns defaults for every setting. ParseXml
        /// overrides only the values that the XML supplies.
        /// </summary>
        public ClientConfig(String filename) : base(filename)
        {
            __ip = 0;
            __serverIP = 0;
            __serverPort = 5103;
            __waitAnswerTimeout = 2000;
            __gateway = 0;
            __adminName = "";
            __adminPassword = "";
            __wxAddr = string.Empty;
            __schoolCode = string.Empty;
            __threadPoolConfig.Init();
            __remoteCtrlServerConfig.Init();
            // Listen port default for the remote control server, set after Init so that it
            // overrides whatever Init assigned.
            __remoteCtrlServerConfig.PortToListenOn = 5104;
            __cards = new CARDREGISTRY();
            __cards.Init();
            __userCards = new UserCards();
            __adminUserCards = new ADMINUSERCARDREGISTRY();
            __adminUserCards.Init();
            __ctrlMode = WelbeViaCtrlMode.LOGON;
            __sampleMode = WelbeViaSample.SAMPLE_NO;
            __useDHCP = false;
            // The unique code is a fixed three-byte buffer. The DHCPCode and DHCPCodeArrayString
            // setters pad or truncate to this length.
            __DHCPCodeArray = new byte[3];
            __isForceLogoff = false;
            __isForceClose = false;
            __forceLogoffMinute = 0;
            __forceCloseMinute = 0;
            __alarmMinute = 0;
            __sendArpServer = false;
            __sendLogStatusSecond = 60;
            // An empty array, so BuildXml's loop over controllers writes no entries before any
            // parse.
            _controller = new Controller[0];
            _controllerMode = ControllerMode.LockScreen;
            _netModel = NetModel.Net;
            _languageType = GetSystemLanguageType();
        }
        /// <summary>
        /// 得到系统的语言类型
        /// </summary>
        /// <returns></returns>
        public LanguageType GetSystemLanguageType()
        {
            System.Globalization.CultureInfo info = System.Globalization.CultureInfo.InstalledUICulture;
            // Only an exact match with the zh_CN culture name selects Chinese. Every other
            // installed UI culture, including other Chinese variants, falls back to en_US.
            if (info.Name == LanguageTypeExtend.ToName(LanguageType.zh_CN))
            {
                return LanguageType.zh_CN;
            }
            else
                return LanguageType.en_US;
        }
        /// <summary>
        /// 设置用户卡
        /// </summary>
        /// <param name="userCards"></param>
        /// <returns></returns>
        public bool SetUserCrads(UserCards userCards)
        {
            // Copies the given cards into the existing collection through Init, then persists. The
            // result is whatever Save returns.
            __userCards.Init(userCards);
            return Save();
        }
        /// <summary>
        /// 得到用户卡
        /// </summary>
        /// <param name="userCards"></param>
        /// <returns></returns>
        public bool GetUserCrads(UserCards userCards)
        {
            // Copies into the caller's object and always reports success. Nothing is read from
            // disk here.
            userCards.Init(this.__userCards);
            return true;
        }
        /// <summary>
        /// 卡注册
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public bool CardRegistry(CARDREGISTRY cards)
        {
            // Replaces the registry and resets all admin card slots. It then copies the first ten
            // registry numbers into admin slots 0 to 9 before saving, so any names or passwords
            // set by AppendAdminUserCard are discarded.
            __cards.Init(cards);
            __adminUserCards.Init();
            for (int i = 0; i < 10; i++)
            {
                __adminUserCards.cards[i].card = __cards.cards[i];
            }
            return Save();
        }
        /// <summary>
        /// 得到卡注册
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public bool GetCardReg(ref CARDREGISTRY cards)
        {
            // Copies the stored registry into the caller's structure and always returns true.
            cards.Init(__cards);
            return true;
        }
        /// <summary>
        /// 向管理员卡中追加
        /// </summary>
        /// <param name="nextAdminUserCardNo"></param>
        /// <param name="totalAdminUserCards"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public bool AppendAdminUserCard(ushort nextAdminUserCardNo, ushort totalAdminUserCards, byte[] buffer)
        {
            // Starting number 0 means a fresh upload: all admin slots are cleared to default
            // values before any record is written. Later calls append from their start number.
            if (nextAdminUserCardNo == 0)
            {
                Array.Clear(__adminUserCards.cards, 0, __adminUserCards.cards.Length);
            }
            // Each record in buffer is a 4-byte card number in machine byte order, then a
            // NUL-terminated user name, then a NUL-terminated password.
            int cardHeaderLength = 4;
            int currentPos = 0;
            int cardNo;
            int nPos = 0;
            byte[] userNameBytes;
            string userName;
            byte[] passwordBytes;
            string password;
            // Writes into slots starting at nextAdminUserCardNo and stops at the end of the slot
            // array or after totalAdminUserCards records. For example, with a start of 2 and a
            // total of 3, slots 2, 3 and 4 are filled.
            for (cardNo = 0, nPos = nextAdminUserCardNo; nPos < __adminUserCards.cards.Length && cardNo < totalAdminUserCards; cardNo++, nPos++)
            {
                UInt32 hardwareID = BitConverter.ToUInt32(buffer, currentPos);
                // A card number of 0 marks the end of the records in this buffer.
                if (hardwareID == 0) break;
                currentPos += cardHeaderLength;
                int nextPos = 0;
                // Searches for the NUL that ends the user name. Because the search starts at index
                // 4 or later, a found position is never 0, so 0 means no terminator was found.
                for (int i = currentPos; i < buffer.Length; i++)
                {
                    if (buffer[i] == 0)
                    {
                        nextPos = i;
                        break;
                    }
                }
                // An unterminated name ends parsing without storing this record.
                if (nextPos == 0) break;
                userNameBytes = new byte[nextPos - currentPos];
                Array.Copy(buffer, currentPos, userNameBytes, 0, nextPos - currentPos);
                userName = System.Text.Encoding.Default.GetString(userNameBytes);
                // Skips past the terminator. For example, for a record of card bytes, then "ab",
                // NUL, "cd", NUL starting at 0, the name spans 4..5, the password spans 7..8, and
                // the next record starts at 10.
                currentPos = nextPos + 1;
                nextPos = 0;
                for (int i = currentPos; i < buffer.Length; i++)
                {
                    if (buffer[i] == 0)
                    {
                        nextPos = i;
                        break;
                    }
                }
                // An unterminated password also stops parsing, and the partial record is not
                // stored.
                if (nextPos == 0) break;
                passwordBytes = new byte[nextPos - currentPos];
                Array.Copy(buffer, currentPos, passwordBytes, 0, nextPos - currentPos);
                password = System.Text.Encoding.Default.GetString(passwordBytes);
                currentPos = nextPos + 1;
                // The slot is written only after the card, name and password have all been read.
                __adminUserCards.cards[nPos].card = hardwareID;
                __adminUserCards.cards[nPos].userName = userName;
                __adminUserCards.cards[nPos].password = password;
            }
            // Saves once at the end, whatever number of records were stored, including none.
            return Save();
        }
        public bool AdminUserCardRegistry(ADMINUSERCARDREGISTRY cards)
        {
            // Replaces all admin slots through Init and persists the result of Save.
            __adminUserCards.Init(cards);
            return Save();
        }
        /// <summary>
        /// 解析XMl
        /// </summary>
        /// <param name="n"></param>
        protected override void ParseXml(XmlNode n)
        {
            // Only a root element named WelbeVia is processed. Any other node leaves every setting
            // unchanged.
            if (n.Name == "WelbeVia")
            {
                // Both mode flags are reset before reading, so a missing attribute yields LOGON
                // and SAMPLE_NO rather than the previous value.
                __ctrlMode = WelbeViaCtrlMode.LOGON;
                XmlNode node = n.SelectSingleNode("@CtrlMode");
                if (node != null && Convert.ToUInt32(node.Value) == (UInt32)1)
                {
                    __ctrlMode = WelbeViaCtrlMode.LOCKSCR;
                }
                __sampleMode = WelbeViaSample.SAMPLE_NO;
                node = n.SelectSingleNode("@Sample");
                if (node != null && Convert.ToUInt32(node.Value) == (UInt32)1)
                {
                    __sampleMode = WelbeViaSample.SAMPLE_YES;
                }
                XmlNode node2,node3;
                // Controllers are collected here and assigned after the loop, so a file without a
                // Controllers element leaves an empty array.
                List<Controller> lt = new List<Controller>();
                // Each direct child is matched by element name. Unknown names are ignored, and a
                // repeated element overwrites the values of the earlier one.
                for (int i = 0; i < n.ChildNodes.Count; i++)
                {
                    node2 = n.ChildNodes[i];
                    if (node2.Name == "Server")
                    {
                        node = node2.SelectSingleNode("@ip");
                        if (node != null)
                        {
                            if (node.Value == "INADDR_ANY")
                            {
                                __serverIP = 0;
                            }
                            else
                            {
                                // Any text other than INADDR_ANY is converted with
                                // SocketAddr.IPToLong.
                                __serverIP = SocketAddr.IPToLong(node.Value);
                            }
                        }
                        node = node2.SelectSingleNode("@port");
                        if (node != null)
                        {
                            __serverPort = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@adminName");
                        if (node != null)
                        {
                            __adminName = node.Value;
                        }
                        node = node2.SelectSingleNode("@adminPassword");
                        if (node != null)
                        {
                            __adminPassword = node.Value;
                        }
                        node = node2.SelectSingleNode("@timeout");
                        if(node != null)
                        {
                            __waitAnswerTimeout = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@gateway");
                        if (node != null)
                        {
                            if (node.Value == "INADDR_ANY")
                            {
                                __gateway = 0;
                            }
                            else
                            {
                                __gateway = SocketAddr.IPToLong(node.Value);
                            }
                        }
                    }
                    else if (node2.Name == "IP")
                    {
                        node = node2.SelectSingleNode("@value");
                        if (node != null)
                        {
                            if (node.Value == "INADDR_ANY")
                            {
                                __ip = 0;
                            }
                            else
                            {
                                __ip = SocketAddr.IPToLong(node.Value);
                            }
                        }
                    }
                    else if (node2.Name == "ThreadPool")
                    {
                        node = node2.SelectSingleNode("@initialThreads");
                        if (node != null)
                        {
                            __threadPoolConfig.InitialThreads = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@minThreads");
                        if (node != null)
                        {
                            __threadPoolConfig.MinThreads = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@maxThreads");
                        if (node != null)
                        {
                            __threadPoolConfig.MaxThreads = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@maxDormantThreads");
                        if (node != null)
                        {
                            __threadPoolConfig.MaxDormantThreads = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@poolMaintPeriod");
                        if (node != null)
                        {
                            __threadPoolConfig.PoolMaintPeriod = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@dispatchTimeout");
                        if (node != null)
                        {
                            __threadPoolConfig.DispatchTimeout = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@maxThreadsDispatchTimeout");
                        if (node != null)
                        {
                            __threadPoolConfig.MaxThreadsDispatchTimeout = Convert.ToInt32(node.Value);
                        }
                    }
                    else if (node2.Name == "RemoteCtrlServer")
                    {
                        node = node2.SelectSingleNode("@addressToListenOn");
                        if (node != null)
                        {
                            if (node.Value == "INADDR_ANY")
                            {
                                __remoteCtrlServerConfig.AddressToListenOn = 0;
                            }
                            else
                            {
                                __remoteCtrlServerConfig.AddressToListenOn = SocketAddr.IPToLong(node.Value);
                            }
                        }
                        node = node2.SelectSingleNode("@portToListenOn");
                        if (node != null)
                        {
                            __remoteCtrlServerConfig.PortToListenOn = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@maxFreeBuffers");
                        if (node != null)
                        {
                            __remoteCtrlServerConfig.MaxFreeBuffers = Convert.ToUInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@bufferSize");
                        if (node != null)
                        {
                            __remoteCtrlServerConfig.BufferSize = Convert.ToUInt32(node.Value);
                        }
                    }
                    else if (node2.Name == "CardReg")
                    {
                        node = node2.SelectSingleNode("@cards");
                        if (node != null)
                        {
                            // Reads at most ten semicolon-separated numbers. For example, "11;22"
                            // sets slots 0 and 1 to 11 and 22, and the loop below zeros slots 2 to
                            // 9.
                            string[] cardSet = node.Value.Split(new char[] { ';' });
                            int iCards;
                            for (iCards = 0; iCards < cardSet.Length && iCards < 10; iCards++)
                            {
                                // An empty entry leaves that slot holding its current value.
                                if (cardSet[iCards] != "")
                                {
                                    UInt32 ulCard = Convert.ToUInt32(cardSet[iCards]);
                                    if (ulCard <= 0) ulCard = 0;
                                    __cards.cards[iCards] = ulCard;
                                }
                            }
                            // Zeros slots that had no entry, so fewer than ten numbers clear the
                            // rest of the registry.
                            for (; iCards < 10; iCards++)
                            {
                                __cards.cards[iCards] = 0;
                            }
                        }
                    }
                    else if (node2.Name == "UserCards" || node2.Name == "UserCrads")
                    {
                        // Users are added to the existing collection, which this method does not
                        // clear. A User element needs both card and name attributes to be added.
                        for (int i2 = 0; i2 < node2.ChildNodes.Count; i2++)
                        {
                            node3 = node2.ChildNodes[i2];
                            if (node3.Name == "User")
                            {
                                UInt32 ulCard = 0;
                                node = node3.SelectSingleNode("@card");
                                if (node != null)
                                {
                                    ulCard = Convert.ToUInt32(node.Value);
                                    node = node3.SelectSingleNode("@name");
                                    if (node != null)
                                    {
                                        __userCards.Add(ulCard, node.Value);
                                    }
                                }
                            }
                        }
                    }
                    else if (node2.Name == "AdminUserCards")
                    {
                        // The slot is chosen by the child's position among all child nodes of
                        // AdminUserCards, not by a count of Admin elements.
                        for (int ii = 0; ii < node2.ChildNodes.Count; ii++)
                        {
                            node3 = node2.ChildNodes[ii];
                            if (node3.Name == "Admin")
                            {
                                node = node3.SelectSingleNode("@card");
                                if (node != null)
                                {
                                    // The card number is stored even if name or password is
                                    // absent. Those fields then keep their current values.
                                    __adminUserCards.cards[ii].card = Convert.ToUInt32(node.Value);
                                    node = node3.SelectSingleNode("@name");
                                    if (node != null)
                                    {
                                        __adminUserCards.cards[ii].userName = node.Value;
                                    }

                                    node = node3.SelectSingleNode("@password");
                                    if (node != null)
                                    {
                                        __adminUserCards.cards[ii].password = node.Value;
                                    }
                                }
                            }
                        }
                    }
                    else if (node2.Name == "UniqueCode")
                    {
                        node = node2.SelectSingleNode("@use");
                        if (node != null)
                        {
                            // Only the value 1 turns the unique code on. Any other number turns it
                            // off.
                            if (Convert.ToUInt32(node.Value) == 1)
                            {
                                this.UseDHCP = true;
                            }
                            else
                            {
                                this.UseDHCP = false;
                            }
                        }
                        node = node2.SelectSingleNode("@value");
                        if (node != null)
                        {
                            // Goes through the semicolon parser, which fills three bytes and zeros
                            // any that are missing.
                            this.DHCPCodeArrayString = node.Value;
                        }
                    }
                    else if(node2.Name == "ForceControl")
                    {
                        node = node2.SelectSingleNode("@logoff");
                        if (node != null)
                        {
                            // Sets only the stored flag. The getter still depends on the
                            // controller mode, which may be read later in the same loop.
                            if (Convert.ToInt32(node.Value) == 1)
                                IsForceLogoff = true;
                            else
                                IsForceLogoff = false;
                        }
                        node = node2.SelectSingleNode("@close");
                        if (node != null)
                        {
                            if (Convert.ToInt32(node.Value) == 1)
                                IsForceClose = true;
                            else
                                IsForceClose = false;
                        }
                        node = node2.SelectSingleNode("@logofftime");
                        if (node != null)
                        {
                            ForceLogoffMinute = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@closetime");
                        if (node != null)
                        {
                            ForceCloseMinute = Convert.ToInt32(node.Value);
                        }
                        node = node2.SelectSingleNode("@alarmtime");
                        if (node != null)
                        {
                            AlarmMinute = Convert.ToInt32(node.Value);
                        }
                    }
                    else if (node2.Name == "ARP")
                    {
                        node = node2.SelectSingleNode("@use");
                        if (node != null)
                        {
                            if (Convert.ToInt32(node.Value) == 1)
                                SendArpServer = true;
                            else
                                SendArpServer = false;
                        }
                    }
                    else if (node2.Name == "CheckLogStatus")
                    {
                        node = node2.SelectSingleNode("@second");
                        if (node != null)
                        {
                            SendLogStatusSecond = Convert.ToInt32(node.Value);
                        }
                    }
                    else if (node2.Name == "Controllers")
                    {
                        for (int ii = 0; ii < node2.ChildNodes.Count; ii++)
                        {
                            node3 = node2.ChildNodes[ii];
                            if (node3.Name == "Controller")
                            {
                                Controller con = new Controller();
                                node = node3.SelectSingleNode("@controllerType");
                                if (node != null)
                                {
                                    // The numeric attribute is cast straight to ControllerType. A
                                    // controller is kept only when it also has a file attribute.
                                    con.ControllerType = (ControllerType)Convert.ToUInt32(node.Value);
                                    node = node3.SelectSingleNode("@file");
                                    if (node != null)
                                    {
                                        con.File = node.Value;
                                        lt.Add(con);
                                    }
                                }
                            }
                        }
                    }
                    else if (node2.Name == "ControllerMode")
                    {
                        node = node2.SelectSingleNode("@value");
                        if (node != null)
                        {
                            // The number is cast without a range check, so any unsigned value
                            // becomes a ControllerMode.
                            _controllerMode = (ControllerMode)Convert.ToUInt32(node.Value);
                        }
                    }
                    else if (node2.Name == "NetModel")
                    {
                        node = node2.SelectSingleNode("@value");
                        if (node != null)
                        {
                            _netModel = (NetModel)Convert.ToUInt32(node.Value);
                        }
                    }
                    else if (node2.Name == "LanguageType")
                    {
                        node = node2.SelectSingleNode("@value");
                        // An empty value attribute keeps the language already set, which is the
                        // installed language by default.
                        if (node != null && node.Value.Length > 0)
                        {
                            _languageType = (LanguageType)Convert.ToUInt32(node.Value);
                            // The system value is not stored as is. It is replaced at once with
                            // zh_CN or en_US from the installed culture.
                            if (_languageType == LanguageType.system)
                            {
                                _languageType = GetSystemLanguageType();
                            }
                        }
                    }
                    else if (node2.Name == "WXOpen")
                    {
                        node = node2.SelectSingleNode("@addr");
                        if (node != null)
                        {
                            __wxAddr = node.Value;
                        }
                        node = node2.SelectSingleNode("@schoolCode");
                        if (node != null)
                        {
                            __schoolCode = node.Value;
                        }
                    }
                    else if (node2.Name == "BLEOpen")
                    {
                        node = node2.SelectSingleNode("@bleQRCodeContent");
                        if (node != null)
                        {
                            _bleQRCodeContent = node.Value;
                        }
                        node = node2.SelectSingleNode("@bleCom");
                        if (node != null)
                        {
                            _bleCom = node.Value;
                        }
                    }
                }
                // Replaces the whole controller array with what this parse found.
                _controller = lt.ToArray();
            }
        }
        /// <summary>
        /// 创建XMl
        /// </summary>
        /// <param name="xml"></param>
        protected override void BuildXml(out StringBuilder xml)
        {
            // Writes the settings in a fixed order with CRLF line ends and tab indents. Every
            // element ParseXml reads is emitted, so a save followed by a load keeps the settings.
            xml = new StringBuilder();
            xml.AppendFormat("<WelbeVia CtrlMode=\"{0}\" Sample=\"{1}\">\r\n", __ctrlMode == WelbeViaCtrlMode.LOCKSCR ? 1 : 0, __sampleMode == WelbeViaSample.SAMPLE_YES ? 1 : 0);

            // IPs and the gateway of 0 are written as INADDR_ANY, which ParseXml maps back to 0.
            xml.AppendFormat("\t<Server ip=\"{0}\" port=\"{1}\" timeout=\"{2}\" adminName=\"{3}\" adminPassword=\"{4}\" gateway=\"{5}\" />\r\n",
                __serverIP == 0 ? "INADDR_ANY" : SocketAddr.ToString(__serverIP), __serverPort, __waitAnswerTimeout, __adminName, __adminPassword, __gateway == 0 ? "INADDR_ANY" : SocketAddr.ToString(__gateway));
            xml.AppendFormat("\t<IP value=\"{0}\" />\r\n", __ip == 0 ? "INADDR_ANY" : SocketAddr.ToString(__ip));
            xml.AppendFormat("\t<ThreadPool initialThreads=\"{0}\" minThreads=\"{1}\" maxThreads=\"{2}\" maxDormantThreads=\"{3}\" poolMaintPeriod=\"{4}\" dispatchTimeout=\"{5}\" maxThreadsDispatchTimeout=\"{6}\" />\r\n",
                __threadPoolConfig.InitialThreads, __threadPoolConfig.MinThreads, __threadPoolConfig.MaxThreads, __threadPoolConfig.MaxDormantThreads, __threadPoolConfig.PoolMaintPeriod, __threadPoolConfig.DispatchTimeout, __threadPoolConfig.MaxThreadsDispatchTimeout);
            xml.AppendFormat("\t<RemoteCtrlServer addressToListenOn=\"{0}\" portToListenOn=\"{1}\" maxFreeBuffers=\"{2}\" bufferSize=\"{3}\" />\r\n",
                __remoteCtrlServerConfig.AddressToListenOn == 0 ? "INADDR_ANY" : SocketAddr.ToString(__remoteCtrlServerConfig.AddressToListenOn), __remoteCtrlServerConfig.PortToListenOn, __remoteCtrlServerConfig.MaxFreeBuffers, __remoteCtrlServerConfig.BufferSize);
            {
                // Writes registry numbers joined by semicolons. It stops at the first zero, so
                // numbers after a zero slot are not written.
                string sCards = "";
                for(int i=0; i < 10;i++){
                    if(__cards.cards[i] <= 0){ break; }
                    if(sCards.Length>0){ sCards += ";"; }
                    sCards += __cards.cards[i].ToString();
                }
                xml.AppendFormat("\t<CardReg cards=\"{0}\" />\r\n", sCards);  
            }
            // Writes the UserCrads spelling, which ParseXml accepts alongside UserCards. Names are
            // XML-escaped.
            xml.AppendFormat("\t<UserCrads>\r\n");
            foreach (uint card in __userCards.UserCardList.Keys)
            {
                xml.AppendFormat("\t\t<User card=\"{0}\" name=\"{1}\" />\r\n", card, System.Security.SecurityElement.Escape(__userCards.UserCardList[card]));
            }
            xml.AppendFormat("\t</UserCrads>\r\n");
            xml.Append("\t<AdminUserCards>\r\n");
            for (int j = 0; j < __adminUserCards.cards.Length; j++)
            {
                // A card of 0 ends the list, and admin slots after it are not written.
                if (__adminUserCards.cards[j].card == 0) break;
                xml.AppendFormat("\t\t<Admin card=\"{0}\" name=\"{1}\" password=\"{2}\" />\r\n", __adminUserCards.cards[j].card, System.Security.SecurityElement.Escape(__adminUserCards.cards[j].userName), System.Security.SecurityElement.Escape(__adminUserCards.cards[j].password));
            }
            xml.Append("\t</AdminUserCards>\r\n");
            // Writes the raw three bytes as decimal numbers even when UseDHCP is off, so the code
            // is kept across saves.
            xml.AppendFormat("\t<UniqueCode use=\"{0}\" value=\"{1}\" />\r\n", this.UseDHCP ? 1 : 0, this.DHCPCodeArrayString);
            // Uses the raw flags rather than the IsForceLogoff and IsForceClose getters, so the
            // saved values do not depend on the controller mode.
            xml.AppendFormat("\t<ForceControl logoff=\"{0}\" close=\"{1}\" logofftime=\"{2}\" closetime=\"{3}\" alarmtime=\"{4}\" />\r\n",
                __isForceLogoff ? 1 : 0, __isForceClose ? 1 : 0, ForceLogoffMinute, ForceCloseMinute, AlarmMinute);
            xml.AppendFormat("\t<ARP use=\"{0}\" />\r\n", SendArpServer ? 1 : 0);
            xml.AppendFormat("\t<CheckLogStatus second=\"{0}\" />\r\n", SendLogStatusSecond);
            xml.Append("\t<Controllers>\r\n");
            for (int j = 0; j < _controller.Length; j++)
            {
                // A controller with an empty or null file name ends the list.
                if (string.IsNullOrEmpty(_controller[j].File))
                    break;
                xml.AppendFormat("\t\t<Controller controllerType=\"{0}\" file=\"{1}\" />\r\n", (int)_controller[j].ControllerType, _controller[j].File);
            }
            xml.Append("\t</Controllers>\r\n");
            // The enums are written as their integer values, which ParseXml casts back.
            xml.AppendFormat("\t<ControllerMode value=\"{0}\" />\r\n", (int)_controllerMode);
            xml.AppendFormat("\t<NetModel value=\"{0}\" />\r\n", (int)_netModel);
            // Writes the resolved language as a number, so a configured system value is saved as
            // the concrete language it resolved to.
            xml.AppendFormat("\t<LanguageType value=\"{0}\" />\r\n", (int)_languageType);
            xml.AppendFormat("\t<WXOpen addr=\"{0}\" schoolCode=\"{1}\" />\r\n", __wxAddr, __schoolCode);
            xml.AppendFormat("\t<BLEOpen bleQRCodeContent=\"{0}\" bleCom=\"{1}\" />\r\n", _bleQRCodeContent, _bleCom);
            xml.Append("</WelbeVia>");
        }

        /// <summary>
        /// 写出错误信息
        /// </summary>
        /// <param name="errMsg"></param>
        protected override void DisplayErrorText(string errMsg)
        {
            // Passes error messages from the XmlConfig base to the shared log output.
            Output.OutputLog(errMsg);
        }
    }
}
