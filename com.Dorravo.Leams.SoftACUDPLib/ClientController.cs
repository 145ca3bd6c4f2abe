/*
 * Acts as the client side of a UDP request-and-reply protocol: each public request method fills in
 * a command struct, turns it into bytes with StructConvert, and hands it to the inherited
 * SendAndWaitResponse. That call fills a reply buffer, which is turned back into a reply struct
 * and checked against the FAILEDREPLY marker. Outgoing and incoming bytes pass through the Pack
 * and UnPack overrides, which wrap the payload in a datagram layer, an encryption layer and a
 * header, and unwrap them in reverse order. The 16-byte encryption key is built in the constructor
 * from a local IPv4 address, so it is fixed before any request is sent. That address comes from
 * the static LocalIP cache, which all instances share and which is filled on first use.
 */
using System;
using System.Linq;
using System.Text;

using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class ClientController : UniqueCodeClient
    {
        /// <summary>
        /// Reply code that the server puts in a reply's reply field to reject a request; any other
        /// value is treated as acceptance.
        /// </summary>
        const Byte FAILEDREPLY = 254;

        /// <summary>
        /// Symmetric key used by Pack and UnPack; the constructor fills it with the ASCII local
        /// address, padded with '1' characters up to 16 bytes.
        /// </summary>
        byte[] _key = new byte[16];

        /// <summary>
        /// Process-wide cache of the discovered IPv4 address; once it holds a non-empty value,
        /// LocalIP does no further network lookups.
        /// </summary>
        static string _localIP;
        protected static string LocalIP
        {
            get
            {
                // Discovery runs only while nothing has been cached, so a failed lookup that
                // leaves the field null or empty is retried on the next read.
                if(String.IsNullOrEmpty(_localIP))
                {
                    //Get local ip address.
                    try
                    {
                        // First pass: pick an interface with a reachable default gateway, so the
                        // chosen address is on a routed network.
                        foreach (System.Net.NetworkInformation.NetworkInterface netInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                        {
                            System.Net.NetworkInformation.IPInterfaceProperties properties = netInterface.GetIPProperties();

                            foreach (System.Net.NetworkInformation.GatewayIPAddressInformation address in properties.GatewayAddresses)
                            {
                                // Each ping can block for up to one second, so the first read on a
                                // machine with many interfaces or gateways can be slow.
                                if (IsPingIP(address.Address.ToString()))
                                {
                                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicast in properties.UnicastAddresses.ToArray())
                                    {
                                        if (unicast.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                        {
                                            _localIP = unicast.Address.ToString();
                                            // Takes the first IPv4 unicast address of this
                                            // interface and stops scanning its addresses.
                                            break;
                                        }
                                    }
                                    // Leaves the gateway loop after the first gateway that
                                    // answers, even if that interface had no IPv4 address, so the
                                    // scan moves on to the next interface.
                                    break;
                                }
                            }
                            // Stops scanning interfaces as soon as an address has been found.
                            if (!String.IsNullOrEmpty(_localIP))
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from interface enumeration are only logged, so the DNS
                        // fallback below still runs.
                        Output.OutputLog("LocalIP:" + ex.ToString());
                    }

                    try
                    {
                        // Fallback when no pinged gateway gave an address: use the addresses that
                        // DNS returns for the local host name.
                        if (String.IsNullOrEmpty(_localIP))
                        {
                            foreach (System.Net.IPAddress address in System.Net.Dns.GetHostAddresses(""))
                            {
                                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                {
                                    // There is no break here, so when several IPv4 addresses come
                                    // back, the last one in the list is the one kept.
                                    _localIP = address.ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Output.OutputLog("LocalIP2:" + ex.ToString());
                    }
                }
                // May return null or an empty string when both passes find nothing or both throw.
                return _localIP;
            }
        }

        public static bool IsPingIP(string strIP)
        {
            try
            {
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    // Returns true only for a successful echo reply within 1000 ms; timeouts and
                    // unreachable statuses give false.
                    return ping.Send(strIP, 1000).Status == System.Net.NetworkInformation.IPStatus.Success;
                }
            }
            catch
            {
                // Any exception, such as a malformed address or a ping failure, counts as
                // unreachable.
                return false;
            }
        }

        public ClientController(string serverIP, int serverPort, int replyTimeout)
            : this("", serverIP, serverPort, replyTimeout)
        {
        }

        public ClientController(string localIP, string serverIP, int serverPort, int replyTimeout)
            : base(serverIP, serverPort, replyTimeout)
        {
            // When the given address converts to 0 through SocketAddr.IPToLong, the discovered
            // LocalIP is used instead for the key.
            if (SocketAddr.IPToLong(localIP) == 0)
            {
                localIP = LocalIP;
            }

            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(localIP);
            // At most 16 bytes are copied, so a longer string is cut to its first 16 characters.
            Array.Copy(bytes, 0, _key, 0, Math.Min(bytes.Length, _key.Length));
            // Pads the rest of the key with '1'; for example, a 12-character address gives 12
            // address bytes followed by four '1' bytes. When the string has 16 or more bytes, the
            // loop does not run.
            for (int i = bytes.Length; i < _key.Length; i++)
            {
                _key[i] = (byte)'1';
            }
        }

        /// <summary>
        /// Request Equipment ID
        /// </summary>
        public SENDCMD_RESULT RequestEquipmentID(ref Guid equipmentID)
        {
            // prepare command
            COMMAND_EQUIPMENTKEY cmd = new COMMAND_EQUIPMENTKEY();
            cmd.Init();

            // The equipment-ID request carries no fields beyond its initialised defaults, so there
            // is nothing to dump into the log.
            Output.OutputLog(String.Format("ClientController.RequestEquipmentKey() sendCommand "));


            // recieve buffer
            REPLY_CMD_EQUIPMENTKEY reply = new REPLY_CMD_EQUIPMENTKEY();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            // The initialised reply is serialised only to get a receive buffer of the exact size
            // of the reply struct; SendAndWaitResponse then writes into it.
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {                
                // A transport failure, such as no reply or an unpack error, is reported apart from
                // a rejection by the server, which returns UNSUCCESSFULREPLY.
                return SENDCMD_RESULT.SENDCMD_RESULT_CMDFAILED;
            }

            reply = (REPLY_CMD_EQUIPMENTKEY)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            // equipmentID is written only on acceptance; otherwise the caller's value is left as
            // it was.
            if (reply.reply != FAILEDREPLY)
            {
                equipmentID = reply.equipmentID;
                Output.OutputLog(String.Format("ClientController.RequestEquipmentID() Received - {0}", CommandStructDump.Dump(reply)));
                return SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL;
            }
            else
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY; // failed by database
            }
        }

        /// <summary>
        /// Request to authenticate
        /// </summary>
        public SENDCMD_RESULT RequestAuthentication(UInt32 card, ref USERINFO userInfo, ref PROJECTINFO lastProject, ref Byte useTwoReadCard)
        {
            // prepare command
            COMMAND_AUTHENTICATION cmd = new COMMAND_AUTHENTICATION();
            cmd.Init();
            cmd.card = card;

            Output.OutputLog(String.Format("ClientController.RequestAuthentication() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_CMD_AUTH reply = new REPLY_CMD_AUTH();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_CMDFAILED;
            }

            reply = (REPLY_CMD_AUTH)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            // Copied before the acceptance check, so the caller receives this flag even when
            // authentication is rejected.
            useTwoReadCard = reply.useTwoReadCard;

            // Besides the failure marker, the reply is rejected when the returned user's card
            // differs from the one requested.
            if (reply.reply == FAILEDREPLY ||
                reply.userInfo.card != card)
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestAuthentication() Received - {0}", CommandStructDump.Dump(reply)));
                // userInfo and lastProject are filled only after the checks pass, so on any
                // failure they keep what the caller passed in.
                userInfo.Init(reply.userInfo);
                lastProject.Init(reply.lastProject);

                return (SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL);
            }
        }

        public SENDCMD_RESULT RequestAuthenticationByPassword(UInt32 card, String pwd, ref USERINFO userInfo, ref PROJECTINFO lastProject, ref Byte useTwoReadCard)
        {
            // prepare command
            COMMAND_AUTHENTICATION_BY_PASSWORD cmd = new COMMAND_AUTHENTICATION_BY_PASSWORD();
            cmd.Init();
            cmd.card = card;
            // Password is converted to a fixed 33-byte ANSI field for the command struct.
            cmd.pwd = StringOperation.ToANSIString(pwd, 33, false);

            // Only the card number is logged, never the whole command, so the password does not
            // reach the log.
            Output.OutputLog(String.Format("ClientController.RequestAuthenticationByPassword() sendCommand - card {0}", cmd.card));

            // recieve buffer
            REPLY_CMD_AUTH reply = new REPLY_CMD_AUTH();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_CMDFAILED;
            }

            reply = (REPLY_CMD_AUTH)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            useTwoReadCard = reply.useTwoReadCard;

            if (reply.reply == FAILEDREPLY ||
                reply.userInfo.card != card)
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestAuthenticationByPassword() Received - {0}", CommandStructDump.Dump(reply)));
                userInfo.Init(reply.userInfo);
                lastProject.Init(reply.lastProject);

                return (SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL);
            }
        }

        public SENDCMD_RESULT RequestAuthenticationByUserAndPassword(string username,string password,ref USERINFOMATION userinformation, ref USERINFO userInfo, ref PROJECTINFO lastProject, ref Byte useTwoReadCard)
        {
            // prepare command
            COMMAND_AUTHENTICATION_BY_USER_PWD cmd = new COMMAND_AUTHENTICATION_BY_USER_PWD();
            cmd.Init();

            // Both credentials go into fixed 101-byte ANSI fields, matching the layout of the
            // command struct.
            cmd.userName = StringOperation.ToANSIString(username, 101, false);
            cmd.password = StringOperation.ToANSIString(password, 101, false);
            Output.OutputLog(String.Format("ClientController.RequestAuthenticationByUserAndPassword() sendCommand"));

            // recieve buffer
            REPLY_CMD_AUTH reply = new REPLY_CMD_AUTH();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_CMDFAILED;
            }

            reply = (REPLY_CMD_AUTH)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            useTwoReadCard = reply.useTwoReadCard;

            // No card is sent with this command, so instead of an echo check, a returned card of
            // zero or less counts as rejection.
            if (reply.reply == FAILEDREPLY ||
                reply.userInfo.card <= 0)
            {
                return SENDCMD_RESULT.SENDCMD_RESULT_UNSUCCESSFULREPLY; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestAuthenticationByUserAndPassword() Received - {0}", CommandStructDump.Dump(reply)));
                userInfo.Init(reply.userInfo);
                lastProject.Init(reply.lastProject);

                // The stored login name goes through the same 101-byte conversion that was sent,
                // with trailing NUL padding trimmed, so it matches what the server saw.
                userinformation.loginUserName = StringOperation.ToANSIString(username, 101, false).Trim('\0');
                byte[] md5InPassword = new byte[16];
                // Only an MD5 digest of the password is kept in userinformation, stored as a hex
                // string of the 16 digest bytes.
                MD5Operation.Encrypt(password, md5InPassword);
                userinformation.MD5Password = StringOperation.ToHexString(md5InPassword, 16);
                return (SENDCMD_RESULT.SENDCMD_RESULT_SUCCESSFUL);
            }
        }

        /// <summary>
        /// Request to logon
        /// </summary>
        public Boolean RequestOn(UInt32 card, PROJECTINFO project, ref LOGONINFO logonInfo)
        {
            // prepare command
            COMMAND_ON cmd = new COMMAND_ON();
            cmd.Init();
            cmd.card = card;
            cmd.project.Init(project);
            // operationID is read from the caller's logonInfo, so the caller must set it before
            // the call; on success the whole struct is replaced from the reply.
            cmd.operationID = logonInfo.operationID;

            Output.OutputLog(String.Format("ClientController.RequestOn() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_CMD_ON reply = new REPLY_CMD_ON();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_CMD_ON)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            // As with authentication, the logon is accepted only when the reply's user card
            // matches the requested card.
            if (reply.reply == FAILEDREPLY ||
                reply.logonInfo.userInfo.card != card)
            {
                return false; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestOn() Received - {0}", CommandStructDump.Dump(reply)));
                logonInfo.Init(reply.logonInfo);
                return true;
            }
        }

        /// <summary>
        /// request to logoff
        /// </summary>
        public Boolean RequestOff(UInt32 card, Guid operationID, FEEDBACK feedback)
        {
            // prepare command
            COMMAND_OFF cmd = new COMMAND_OFF();
            cmd.Init();
            cmd.card = card;
            // The feedback passed in is copied into the command's own field through Init, not
            // assigned.
            cmd.feedback.Init(feedback);
            cmd.operationID = operationID;

            Output.OutputLog(String.Format("ClientController.RequestOff() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_CMD reply = new REPLY_CMD();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {                
                return false;
            }
            
            reply = (REPLY_CMD)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            // Logoff replies carry only the status byte, so success means only that the server did
            // not return FAILEDREPLY.
            if (reply.reply == FAILEDREPLY)
            {                
                return false; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestOff() Received - {0}", CommandStructDump.Dump(reply)));
                return true;
            }
        }

        /// <summary>
        /// request to logoff
        /// </summary>
        public Boolean RequestOff(UInt32 card, Guid operationID, FEEDBACK feedback,bool bIsSample,UInt32 sampleNum)
        {
            // prepare command
            COMMAND_OFF_WITH_SAMPLE cmd = new COMMAND_OFF_WITH_SAMPLE();
            cmd.Init();
            cmd.card = card;
            cmd.feedback.Init(feedback);
            cmd.operationID = operationID;
            // The sample flag goes on the wire as one byte, 1 for true and 0 for false.
            cmd.isSample = Convert.ToByte(bIsSample);
            cmd.sampleNum = sampleNum;

            Output.OutputLog(String.Format("ClientController.RequestOff() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_CMD reply = new REPLY_CMD();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_CMD)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {
                return false; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestOff() Received - {0}", CommandStructDump.Dump(reply)));
                return true;
            }
        }

        /// <summary>
        /// send customized data to server
        /// </summary>
        public Boolean SendData(byte[] data, int dataLen)
        {
            // recieve buffer            
            REPLY_CMD reply = new REPLY_CMD();
            // Sends caller-built bytes as they are, with no command struct; only the first dataLen
            // bytes of data are passed on, and the reply is read as a plain REPLY_CMD.
            reply.Init();

            // convert to bytes            
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(data, dataLen, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_CMD)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {
                return false; // failed by database
            }
            else
            {                
                return true;
            }
        }

        /// <summary>
        /// cards is overwritten from the reply only on acceptance; on a transport or server failure
        /// it keeps its previous contents.
        /// </summary>
        public Boolean RequestCardReg(ref CARDREGISTRY cards)
        {
            // prepare command
            COMMAND_GET_CARDREG cmd = new COMMAND_GET_CARDREG();
            cmd.Init();

            Output.OutputLog(String.Format("ClientController.RequestCardReg() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_CMD_GET_CARDREG reply = new REPLY_CMD_GET_CARDREG();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {                
                return false;
            }

            reply = (REPLY_CMD_GET_CARDREG)StructConvert.BytesToStruct(replyBytes, reply.GetType());
                
            if (reply.reply == FAILEDREPLY)
            {                
                return false; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestCardReg() Received - {0}", CommandStructDump.Dump(reply)));
                cards.Init(reply.cards);                

                return true;
            }
        }

        public Boolean RequestAdminUserCardReg(UInt16 nextAdminUserCardNo, ref REPLY_CMD_ADMINUSERCARDREGISTRY reply)
        {
            // prepare command
            COMMAND_GET_ADMINUSERCARDREGISTRY cmd = new COMMAND_GET_ADMINUSERCARDREGISTRY();
            cmd.Init();
            cmd.nextAdminUserCardNo = nextAdminUserCardNo;

            Output.OutputLog(String.Format("ClientController.RequestAdminUserCardReg() sendCommand - {0}", CommandStructDump.Dump(cmd)));
            
            // The caller's reply struct is reset first and used directly as the receive template,
            // so after a server rejection the caller still holds the decoded reply.
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_CMD_ADMINUSERCARDREGISTRY)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {
                return false; // failed by database
            }
            else
            {                
                return true;
            }
        }

        /// <summary>
        /// Unlike the other requests, the caller's reply is not re-initialised here; the receive
        /// buffer is serialised from the struct exactly as passed, so the caller should hand in an
        /// initialised value.
        /// </summary>
        public Boolean RequestUserCards(UInt16 nextUserNo, ref REPLY_CMD_GETEQUIPMENTUSERS reply)
        {
            // prepare command
            COMMAND_GETEQUIPMENTUSERS cmd = new COMMAND_GETEQUIPMENTUSERS();
            cmd.Init();
            cmd.nextUserNo = nextUserNo;

            Output.OutputLog(String.Format("ClientController.RequestUserCards() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_CMD_GETEQUIPMENTUSERS)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {
                return false; // failed by database
            }

            // The decoded reply is already in the caller's ref parameter before this log line,
            // including when FAILEDREPLY made the method return false above.
            Output.OutputLog(String.Format("ClientController.RequestUserCards() Received - {0}", CommandStructDump.Dump(reply)));

            return true;
        }

        public Boolean RequestGinaVersion(ref GINAVERSION version)
        {
            // prepare command
            COMMAND_GETVERSION cmd = new COMMAND_GETVERSION();
            cmd.Init();

            Output.OutputLog(String.Format("ClientController.RequestGinaVersion() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_COMMAND_GETVERSION reply = new REPLY_COMMAND_GETVERSION();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_COMMAND_GETVERSION)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {
                
                return false; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestGinaVersion() Received - {0}", CommandStructDump.Dump(reply)));
                // version is updated only when the server accepts the request.
                version.Init(reply.version);                

                return true;
            }
        }

        public Boolean  RequestAppointmentInfo(Guid operationID,ref APPOINTMENTINFO appointmentInfo,ref BALANCEMSG balanceMsg)
        {
            // prepare command
            COMMAND_GET_APPOINTMENTINFO cmd = new COMMAND_GET_APPOINTMENTINFO();
            cmd.Init();
            cmd.operationID = operationID;

            //initial difalt.
            appointmentInfo.result = 0;
            // These defaults are set before sending, so on a transport failure or a rejected reply
            // the caller sees result 0 and showBalance 0.
            balanceMsg.showBalance = 0;

            Output.OutputLog(String.Format("ClientController.RequestAppointmentInfo() sendCommand - {0}", CommandStructDump.Dump(cmd)));

            // recieve buffer
            REPLY_CMD_GET_APPOINTMENTINFO reply = new REPLY_CMD_GET_APPOINTMENTINFO();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {
                return false;
            }

            reply = (REPLY_CMD_GET_APPOINTMENTINFO)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {

                return false; // failed by database
            }
            else
            {
                Output.OutputLog(String.Format("ClientController.RequestAppointmentInfo() Received - {0}", CommandStructDump.Dump(reply)));
                // Both out structs are replaced from the reply only after acceptance.
                appointmentInfo.Init(reply.appointmentInfo);
                balanceMsg.Init(reply.balanceMsg);

                return true;
            }
        }

        public Boolean  SendLogStatus(LogStatus logStatus)
        {
            // prepare command
            COMMAND_SEND_LOGSTATUS cmd = new COMMAND_SEND_LOGSTATUS();
            cmd.Init();
            // The enum value is narrowed to one byte for the wire, so it must fit in 0–255.
            cmd.status = (Byte)logStatus;

            // recieve buffer
            REPLY_CMD reply = new REPLY_CMD();
            reply.Init();

            // convert to bytes
            byte[] cmdBytes = StructConvert.StructToBytes(cmd);
            byte[] replyBytes = StructConvert.StructToBytes(reply);

            // send and wait recieve
            if (!SendAndWaitResponse(cmdBytes, cmdBytes.Length, replyBytes, replyBytes.Length))
            {                
                return false;
            }

            reply = (REPLY_CMD)StructConvert.BytesToStruct(replyBytes, reply.GetType());

            if (reply.reply == FAILEDREPLY)
            {                
                return false; // failed by database
            }
            else
            {                
                return true;
            }
        }

        /// <summary>
        /// Builds the outgoing packet in three layers: datagram framing, then encryption with the
        /// 16-byte key, then the header. Returning 0 at any stage signals failure.
        /// </summary>
        protected override int Pack(byte[] data, int dataLen, byte[] packedBuffer, int packedBufferLen)
        {
            // Intermediate buffers are sized to MaxSendPackLen, which caps each layer's output.
            byte[] datagram = new byte[MaxSendPackLen];
            int datagramLen = Datagram.Pack(data, dataLen, datagram, MaxSendPackLen);
            if (datagramLen == 0)
            {
                return 0;
            }

            byte[] encryptLayer = new byte[MaxSendPackLen];
            int encryptLayerLen = EncryptLayer.Pack(GetKey(), GetKeyLength(), datagram, datagramLen, encryptLayer, MaxSendPackLen);
            // An encrypted layer shorter than 16 bytes is treated as a failed pack.
            if (encryptLayerLen < 16)
            {
                return 0;
            }

            int packedSize = PackHead(encryptLayer, encryptLayerLen, packedBuffer, packedBufferLen);
            // The final packet must also be at least 16 bytes, or the whole pack fails.
            if (packedSize < 16)
            {
                return 0;
            }

            return packedSize;
        }

        /// <summary>
        /// Reverses Pack: strips the header, decrypts with the same key, then unframes the datagram
        /// into unpackedBuffer.
        /// </summary>
        protected override int UnPack(byte[] data, int dataLen, byte[] unpackedBuffer)
        {
            byte[] encryptLayer = new byte[MaxReplyPackLen];
            int encryptLayerLen = UnPackHead(data, dataLen, encryptLayer);
            if (encryptLayerLen <= 0)
            {
                return 0;
            }

            byte[] datagram = new byte[MaxReplyPackLen];
            int datagramLen = EncryptLayer.UnPack(GetKey(), GetKeyLength(), encryptLayer, encryptLayerLen, datagram);
            // A zero or negative length from decryption is returned as it is, so the caller can
            // get a negative value here, while a header failure always gives 0.
            if (datagramLen <= 0)
            {
                return datagramLen;
            }

            return Datagram.UnPack(datagram, datagramLen, unpackedBuffer);
        }        

        /// <summary>
        /// Returns the key array itself, so EncryptLayer works on the shared instance key.
        /// </summary>
        private byte[] GetKey()
        {
            return _key;
        }

        private int GetKeyLength()
        {
            // Fixed at 16 to match the size of _key that the constructor fills.
            return 16;
        }
    }
}
