/*
 * Exposes the client-side card authentication requests. Each call builds a fresh ClientController
 * from the server address, reply timeout and key stored by Init, sends one request and passes the
 * result back through ref parameters. Init must run first, because it fills those fields and
 * starts the ClientCache worker. When the live log-on or log-off request fails, those two calls
 * fall back to that cache and stamp the record with time from the shared TimeBaseLine so it can be
 * sent later. The two list requests page through server replies and unpack card numbers and
 * zero-terminated strings from byte buffers.
 */
using System;
using System.Text;




using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.DataStruct.SoftAC;







using System.Runtime.InteropServices;


using com.Dorravo.Leams.Util;

using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct;


namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class Client
    {
        private string __serverIP;
        private int __serverPort;
        private int __waitAnswerTimeout;

        /// <summary>
        /// Source of server-aligned time, used to stamp log-on and log-off records that go to the
        /// cache instead of the server.
        /// </summary>
        private TimeBaseLine __timeBaseLine;

        /// <summary>
        /// Offline queue; it is created here, but it only gets an address and is started by Init.
        /// </summary>
        private ClientCache __cache;

        /// <summary>
        /// Private copy of the key passed to Init, handed to every ClientController; null with
        /// __keyLen 0 means no key.
        /// </summary>
        private byte[] __pKey;
        private int __keyLen;

        public Client(TimeBaseLine timeBaseLine)
        {
            __timeBaseLine = timeBaseLine;

            __cache = new ClientCache();

            __pKey = null;
            __keyLen = 0;
        }

        public void Init(string serverIP, int serverPort, int waitAnswerTimeout, byte[] pKey, int keyLen)
        {
            __serverIP = serverIP;
            __serverPort = serverPort;
            __waitAnswerTimeout = waitAnswerTimeout;
            
            // The key is copied, so later changes to the caller's array do not affect requests.
            // Exactly keyLen bytes are copied, so keyLen must not exceed pKey.Length or Array.Copy
            // throws.
            if (pKey != null)
            {
                __keyLen = keyLen;
                __pKey = new byte[__keyLen];
                System.Array.Copy(pKey, __pKey, __keyLen);
            }
            else
            {
                __keyLen = 0;
                __pKey = null;
            }

            // The cache gets the same address, timeout and key, so records it resends later go to
            // the same server as live requests.
            __cache.SetCommConfig(__serverIP, __serverPort, __waitAnswerTimeout
                , __pKey, __keyLen);
            __cache.Start();
        }

        /// <summary>
        /// Card-only authentication; the SENDCMD_RESULT is returned unchanged and no cache fallback
        /// applies, as with the other authentication calls.
        /// </summary>
        public SENDCMD_RESULT RequestAuthentication(uint card, ref USERINFO userInfo, ref PROJECTINFO lastProject, ref byte useTwoReadCard)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);
            

            return clientController.RequestAuthentication(card, ref userInfo, ref lastProject, ref useTwoReadCard);
        }

        public SENDCMD_RESULT RequestAuthenticationByPassword(uint card, string pwd, ref USERINFO userInfo, ref PROJECTINFO lastProject, ref byte useTwoReadCard)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestAuthenticationByPassword(card, pwd, ref userInfo, ref lastProject, ref useTwoReadCard);
        }

        public SENDCMD_RESULT RequestAuthenticationByUserAndPassword(string username, string password, ref USERINFOMATION userinformation, ref USERINFO userInfo, ref PROJECTINFO lastProject, ref byte useTwoReadCard)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestAuthenticationByUserAndPassword(username, password, ref userinformation, ref userInfo, ref lastProject, ref useTwoReadCard);
        }

        /// <summary>
        /// Returns true when the server accepted the log-on or when it was queued offline; isCache
        /// tells the two apart. False means the cache write failed as well.
        /// </summary>
        public bool RequestOn(uint card, PROJECTINFO project, ref LOGONINFO logonInfo, ref bool isCache)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            isCache = false;
            // The operation ID is created before sending so the live request and any cached copy
            // share it, and a later RequestOff can quote it either way.
            logonInfo.operationID = System.Guid.NewGuid();

            if (!clientController.RequestOn(card, project, ref logonInfo))
            {
                // Offline path: because the server returned nothing, logonInfo is filled locally
                // with server-based time, no auto-off and no warning.
                isCache = true;
                SystemTime systemTime = new SystemTime();
                __timeBaseLine.GetCurrentServerTime(ref systemTime);
                logonInfo.logonTime.Init(systemTime.GetAsSystemTime());
                logonInfo.auto_off_ms = 0;
                logonInfo.warn = 0;
                logonInfo.userInfo.card = card;
                if (!__cache.Append(card, project, systemTime, logonInfo.operationID))
                {
                    // An empty Guid tells the caller there is no operation to close later.
                    logonInfo.operationID = Guid.Empty;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Like RequestOn, returns true if the server took the log-off or if it was queued together
        /// with the sample fields; false only when both fail.
        /// </summary>
        public bool RequestOff(uint card, System.Guid operationID, FEEDBACK feedback, bool bIsSample, uint sampleNum)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            if (!clientController.RequestOff(card, operationID, feedback, bIsSample, sampleNum))
            {
                SystemTime systemTime = new SystemTime();
                __timeBaseLine.GetCurrentServerTime(ref systemTime);
                if (!__cache.Append(card, operationID, feedback, systemTime, bIsSample, sampleNum))
                {
                    return false;
                }
            }
            return true;
        }

        public bool RequestCardReg(ref CARDREGISTRY cards)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.RequestCardReg(ref cards);
        }


        /// <summary>
        /// Fetches the whole card and name list page by page: each reply holds totalUsers entries
        /// starting at fromUserNo, and the loop ends on the first reply with zero users. Any
        /// exception, including one from parsing, is logged and gives false.
        /// </summary>
        public bool RequestUserCards(UserCards userCards)
        {
            try
            {
                ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
                clientController.SetKey(__pKey, __keyLen);
                ushort fromUserNo = 0;

                // Each entry starts with a 4-byte card number, read in machine byte order,
                // followed by a zero-terminated name.
                int PER_USER_LEN = 4;

                int totalUsers = 0;
                do
                {
                    REPLY_CMD_GETEQUIPMENTUSERS cmdSendUsers = new REPLY_CMD_GETEQUIPMENTUSERS();
                    cmdSendUsers.Init();
                    if (!clientController.RequestUserCards(fromUserNo, ref cmdSendUsers))
                        return false;

                    Output.OutputLog(String.Format("Client.RequestUserCards ... totalUser:{0}", cmdSendUsers.totalUsers));

                    int hasReadBufLen = 0;
                    for (int i = 0; i < cmdSendUsers.totalUsers; i++)
                    {
                        uint card = BitConverter.ToUInt32(cmdSendUsers.users, hasReadBufLen);
                        // A zero card marks the end of real entries in this reply's buffer.
                        if (card == 0)
                        {
                            break;
                        }
                        hasReadBufLen += PER_USER_LEN;
                        // Finds the name's zero terminator. Example: with the card at bytes 0–3
                        // and name bytes 'A','B',0 at 4–6, endPos is 6, the name is 2 bytes and
                        // the next entry starts at 7. If no zero byte is found, endPos stays 0,
                        // the negative length makes the array allocation throw, and the catch
                        // returns false.
                        int endPos = 0;
                        for (int idx = hasReadBufLen; idx < cmdSendUsers.users.Length; idx++)
                        {
                            if (cmdSendUsers.users[idx] == 0)
                            {
                                endPos = idx;
                                break;
                            }
                        }

                        Byte[] userNameBytes = new Byte[endPos - hasReadBufLen];

                        Array.Copy(cmdSendUsers.users, hasReadBufLen, userNameBytes, 0, endPos - hasReadBufLen);


                        // Names are decoded with Encoding.Default and then passed through
                        // StringOperation.ToUnicodeString before they are stored.
                        String userName = System.Text.Encoding.Default.GetString(userNameBytes);
                        Output.OutputLog(string.Format("Client.RequestUserCards - userNo:{0} card:{1} name:{2}", i, card, userName));
                        userCards.Add(card, StringOperation.ToUnicodeString(userName));

                        hasReadBufLen = endPos + 1;
                    }

                    totalUsers = cmdSendUsers.totalUsers;
                    // Paging advances by the count the server reported, even if parsing stopped
                    // early at a zero card.
                    fromUserNo += (ushort)totalUsers;
                } while (totalUsers > 0);

                return true;
            }
            catch (Exception e)
            {
                Output.OutputLog(String.Format("Client.RequestUserCards - Exception:{0}", e.Message));
                return false;
            }
        }

        /// <summary>
        /// Fills cards.cards with admin entries of card, name and password, paging from fromUserNo
        /// until a reply reports zero entries. Unlike RequestUserCards there is no try/catch here,
        /// so exceptions reach the caller.
        /// </summary>
        public bool RequestAdminUserCardReg(ref ADMINUSERCARDREGISTRY cards)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);
            ushort fromUserNo = 0;

            int PER_USER_LEN = 4;

            int totalUsers = 0;
            do
            {
                REPLY_CMD_ADMINUSERCARDREGISTRY cmdAdminUserCards = new REPLY_CMD_ADMINUSERCARDREGISTRY();

                if (!clientController.RequestAdminUserCardReg(fromUserNo, ref cmdAdminUserCards))
                    return false;

                Output.OutputLog(String.Format("Client.RequestAdminUserCardReg ... totalAdminUserCards:{0}", cmdAdminUserCards.totalAdminUserCards));

                int hasReadBufLen = 0;
                // p is the overall entry number and also the slot in cards.cards. Writing stops
                // before slot 100, so entries past the first 100 are still requested but not
                // stored.
                for (int i = 0, p = fromUserNo; (p < 100 && i < cmdAdminUserCards.totalAdminUserCards); i++, p++)
                {
                    uint card = BitConverter.ToUInt32(cmdAdminUserCards.buffer, hasReadBufLen);
                    if (card == 0)
                    {
                        break;
                    }
                    hasReadBufLen += PER_USER_LEN;
                    //--非unitode编码下的UserName--
                    int endPos = 0;
                    for (int idx = hasReadBufLen; idx < cmdAdminUserCards.buffer.Length; idx++)
                    {
                        if (cmdAdminUserCards.buffer[idx] == 0)
                        {
                            endPos = idx;
                            break;
                        }
                    }

                    if (endPos == 0) break;

                    Byte[] userNameBytes = new Byte[endPos - hasReadBufLen];

                    Array.Copy(cmdAdminUserCards.buffer, hasReadBufLen, userNameBytes, 0, endPos - hasReadBufLen);
                    string userName = System.Text.Encoding.Default.GetString(userNameBytes);
                    hasReadBufLen = endPos + 1;
                    //--非unitode编码下的password--
                    endPos = 0;
                    // The password follows the name's terminator as a second zero-terminated
                    // string.
                    for (int idx = hasReadBufLen; idx < cmdAdminUserCards.buffer.Length; idx++)
                    {
                        if (cmdAdminUserCards.buffer[idx] == 0)
                        {
                            endPos = idx;
                            break;
                        }
                    }

                    if (endPos == 0) break;

                    Byte[] passwordBytes = new Byte[endPos - hasReadBufLen];

                    Array.Copy(cmdAdminUserCards.buffer, hasReadBufLen, passwordBytes, 0, endPos - hasReadBufLen);
                    string password = System.Text.Encoding.Default.GetString(passwordBytes);
                    hasReadBufLen = endPos + 1;

                    // The slot is written only after card, name and password have all parsed, so
                    // any break above leaves it untouched.
                    cards.cards[p].card = card;
                    cards.cards[p].userName = userName;
                    cards.cards[p].password = password;
                }

                totalUsers = cmdAdminUserCards.totalAdminUserCards;
                fromUserNo += (ushort)totalUsers;
            } while (totalUsers > 0);

            return true;
        }


        /// <summary>
        /// Passes the controller's bool back unchanged; no cache fallback.
        /// </summary>
        public bool RequestVersion(ref GINAVERSION version)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);
            
            return clientController.RequestGinaVersion(ref version);
        }

        public bool RequestLastVersion()
        {
            return false;
        }

        /// <summary>
        /// Another pass-through: a failed request just returns the controller's result and nothing
        /// is cached.
        /// </summary>
        public bool RequestAppointmentInfo(System.Guid operationID, ref APPOINTMENTINFO appointmentInfo, ref BALANCEMSG balanceMsg)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __waitAnswerTimeout);
            clientController.SetKey(__pKey, __keyLen);
            return clientController.RequestAppointmentInfo(operationID, ref appointmentInfo, ref balanceMsg);
        }
    }
}
