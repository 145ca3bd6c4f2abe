using System;
using System.Text;
using System.Runtime.InteropServices;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    #region client
    /// <summary>
    /// 安全后门卡号注册器
    /// </summary>
    public class AdminUserCardRegistryMaker
    {
        private COMMAND_ADMINUSERCARDREGISTRY _cmd;
        private int _pos;
        /// <summary>
        /// 构造
        /// </summary>
        public AdminUserCardRegistryMaker()
        {
            _cmd = new COMMAND_ADMINUSERCARDREGISTRY();
            _cmd.Init();
        }
        public int GetCmdLength()
        {
            return Marshal.SizeOf(typeof(COMMAND_ADMINUSERCARDREGISTRY));
        }
        public byte[] GetCmd()
        {
            return StructConvert.StructToBytes(_cmd);
        }
        public bool HasBufferData()
        {
            return _pos > 0;
        }
        /// <summary>
        /// 设置客户端下一张安全后门卡的序号
        /// </summary>
        /// <param name="nextAdminUserCardNo">下一张安全后门卡的序号</param>
        public void SetNextAdminUserCardNo(UInt16 nextAdminUserCardNo)
        {
            _cmd.nextAdminUserCardNo = nextAdminUserCardNo;
        }
        public void ResetCmdBuffer()
        {
            _cmd.nextAdminUserCardNo = 0;
            _cmd.totalAdminUserCards = 0;
            // Entries rely on zero bytes as string terminators, so the buffer has to be zeroed
            // before it is reused.
            Array.Clear(_cmd.buffer, 0, _cmd.buffer.Length);
            _pos = 0;
        }
        /// <summary>
        /// 添加安全后门卡
        /// </summary>
        /// <param name="card">卡号</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>成功true / 失败false (长度不足)</returns>
        public bool AddAdminUserCard(UInt32 card, string userName, string password)
        {
            int cardSize = 4;
            // Encoding.Default is the system ANSI code page, so sizes are byte counts, not
            // characters, and the reader must decode with the same code page; a null string throws
            // here.
            int userNameSize = Encoding.Default.GetByteCount(userName);
            int passwordSize = Encoding.Default.GetByteCount(password);
            // Each entry takes 4 + name + password + 2 bytes, e.g. a 5-byte name and a 6-byte
            // password need 17 bytes past _pos.
            if (_pos + userNameSize + passwordSize + cardSize + 2 > 1014)
            {   //剩余数据区长度需要保证能放下1字节类型 + 1字节长度
                return false;
            }
            //写入卡号
            Array.Copy(BitConverter.GetBytes(card), 0, _cmd.buffer, _pos, cardSize);
            _pos += cardSize;
            //写入用户名
            Array.Copy(Encoding.Default.GetBytes(userName), 0, _cmd.buffer, _pos, userNameSize);
            // The extra byte is left as a zero terminator after the name, relying on the buffer
            // being zeroed.
            _pos += (userNameSize + 1);
            //写入口令
            Array.Copy(Encoding.Default.GetBytes(password), 0, _cmd.buffer, _pos, passwordSize);
            _pos += (passwordSize + 1);
            // The count of entries packed so far, sent along with the buffer.
            _cmd.totalAdminUserCards++;
            return true;
        }
    }
    #endregion

    #region server
    #region maker

    /// <summary>
    /// 远程控制服务器回包构造
    /// </summary>
    public class ReplyGetAdminUserCardMaker
    {
        private REPLY_CMD_ADMINUSERCARDREGISTRY _reply;
        private int _pos;
        public ReplyGetAdminUserCardMaker()
        {
            _pos = 0;
            _reply = new REPLY_CMD_ADMINUSERCARDREGISTRY();
            _reply.Init();
        }
        public int GetReplyLength()
        {
            // Reply size is the packed entry bytes plus 5 fixed bytes ahead of the buffer.
            return ((_pos) + (1 + 1 + 1 + 2));
        }
        public byte[] GetReply()
        {
            return StructConvert.StructToBytes(_reply);
        }
        /// <summary>
        /// 构造回包reply
        /// </summary>
        /// <param name="reply">回包reply</param>
        public void SetReplyResult(byte reply)
        {
            _reply.reply = reply;
        }
        /// <summary>
        /// 添加安全后门卡
        /// </summary>
        /// <param name="card">卡号</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>成功true / 失败false (长度不足)</returns>
        public bool AddAdminUserCard(UInt32 card, string userName, string password)
        {
            int cardSize = 4;
            int userNameSize = Encoding.Default.GetByteCount(userName);
            int passwordSize = Encoding.Default.GetByteCount(password);
            // Same layout and limit as AdminUserCardRegistryMaker: 4-byte card, then name and
            // password, each followed by a zero byte.
            if (_pos + userNameSize + passwordSize + cardSize + 2 > 1014)   
            {   //剩余数据区长度需要保证能放下1字节类型 + 1字节长度
                return false;
            }
            Output.OutputLog(string.Format("ReplyGetAdminUserCardMaker.AddAdminUserCard - {0} card:{1} name:{2}", _reply.totalAdminUserCards, card, userName));
            //写入卡号
            Array.Copy(BitConverter.GetBytes(card), 0, _reply.buffer, _pos, cardSize);
            _pos += cardSize;
            //写入用户名
            Array.Copy(Encoding.Default.GetBytes(userName), 0, _reply.buffer, _pos, userNameSize);
            _pos += (userNameSize + 1);
            //写入口令
            Array.Copy(Encoding.Default.GetBytes(password), 0, _reply.buffer, _pos, passwordSize);
            _pos += (passwordSize + 1);
            _reply.totalAdminUserCards++;
            return true;
        }
    }
    /// <summary>
    /// 远程控制服务器回包构造
    /// </summary>
    public class ReplyGetEquipmentUsersMaker
    {
        private REPLY_CMD_GETEQUIPMENTUSERS _reply;
        private int _pos;
        public ReplyGetEquipmentUsersMaker()
        {
            _reply = new REPLY_CMD_GETEQUIPMENTUSERS();
            _reply.Init();
            _pos = 0;
        }
        public int GetReplyLength()
        {
            // Reply size is the packed user bytes plus 3 fixed bytes ahead of the users buffer.
            return (_pos + 3);
        }
        public byte[] GetReply()
        {
            return StructConvert.StructToBytes(_reply);
        }

        public bool AddUser(UInt32 card, string name)
        {
            int nameSize = Encoding.Default.GetByteCount(name);
            int cardSize = 4;
            // Each user entry takes 4 + name + 1 bytes, e.g. a 6-byte name needs 11 bytes past
            // _pos.
            if (_pos + cardSize + nameSize + 1 > 1016)
            {   //剩余数据区长度需要保证能放下2字节longth
                return false;
            }

            Output.OutputLog(string.Format("ReplyGetEquipmentUsersMaker.AddUser - {0} card:{1} name:{2}", _reply.totalUsers, card, name));
            Array.Copy(BitConverter.GetBytes(card), 0, _reply.users, _pos, cardSize);
            _pos += cardSize;
            Array.Copy(Encoding.Default.GetBytes(name), 0, _reply.users, _pos, nameSize);
            _pos += (nameSize + 1);
            _reply.totalUsers++;
            return true;
        }

        /// <summary>
        /// 设置回包reply
        /// </summary>
        /// <param name="reply">回包reply</param>
        public void SetReplyResult(byte reply)
        {
            _reply.reply = reply;
        }
    }

    /// <summary>
    /// 远程控制服务器回包构造-更新GINA
    /// </summary>
    public class ReplyGetUpdateGinaMaker
    {
        private string _filePath;
        private REPLY_COMMAND_GETUPDATEGINA _reply;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="filePath">更新文件路径</param>
        public ReplyGetUpdateGinaMaker(string filePath)
        {
            _filePath = filePath;
            _reply = new REPLY_COMMAND_GETUPDATEGINA();
            _reply.Init();
        }
        /// <summary>
        /// 获取回包
        /// </summary>
        /// <param name="nextBufferPos">文件的读位置</param>
        /// <param name="reply">回包缓冲区</param>
        /// <returns>回包长度</returns>
        public UInt32 GetReply(UInt32 nextBufferPos, byte[] reply)
        {
            // Serves the file in chunks of up to 10230 bytes. For a 25000-byte file the caller
            // asks at 0, 10230 and 20460 and gets 10230, 10230 and 4540 bytes; asking at 25000
            // returns ACK with no data, which marks the end.
            UInt32 nCurPos = nextBufferPos;
            UInt32 nNextPos = nextBufferPos;
            _reply.totalBufferLen = 0;
            _reply.reply = (byte)Reply.NAK;
            System.IO.FileStream file = null;
            try
            {   //判断文件是否存在
                if (!System.IO.File.Exists(_filePath))
                {
                    DisplayErrorText(string.Format("{0}不存在", _filePath));
                    // Every failure path copies only the 5 header bytes, with NAK and a zero
                    // length.
                    Array.Copy(StructConvert.StructToBytes(_reply), reply, 5);
                    return 5;
                }
                // FileShare.ReadWrite allows opening the file while another process still has it
                // open for writing.
                file = new System.IO.FileStream(_filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                if (file == null)
                {
                    DisplayErrorText(string.Format("打开文件失败"));
                    Array.Copy(StructConvert.StructToBytes(_reply), reply, 5);
                    return 5;
                }
                long nFileLen = file.Length;
                if (nFileLen == 0)
                {
                    DisplayErrorText(string.Format("文件长度为0"));
                    //清读写的缓冲
                    if (file != null)
                    {
                        file.Close();
                    }
                    Array.Copy(StructConvert.StructToBytes(_reply), reply, 5);
                    return 5;
                }
                // A position at or past the end of the file reads nothing and still ends with ACK
                // and zero length.
                int nLeftLen = (int)(nFileLen - nCurPos);
                if (nLeftLen > 0)
                {
                    // The caller's reply array must hold at least 10230 + 5 bytes.
                    int nReadLen = (nLeftLen > 10230) ? 10230 : nLeftLen;
                    file.Seek(nCurPos, System.IO.SeekOrigin.Begin);
                    // Read can return fewer bytes than asked for; the next position advances only
                    // by the count actually read.
                    int nReadedLen = file.Read(_reply.buffer, 0, nReadLen);
                    if (nReadedLen == 0)
                    {
                        DisplayErrorText(string.Format("读取文件流失败"));
                        if (file != null)
                        {
                            file.Close();
                        }
                        Array.Copy(StructConvert.StructToBytes(_reply), reply, 5);
                        return 5;
                    }
                    nNextPos += (uint)nReadedLen;
                }
            }
            catch (Exception ex)
            {
                DisplayErrorText(ex.ToString());
                if (file != null)
                {
                    file.Close();
                }
                _reply.reply = (byte)Reply.NAK;
                Array.Copy(StructConvert.StructToBytes(_reply), reply, 5);
                return 5;
            }
            if (file != null)
            {
                file.Close();
            }
            _reply.reply = (byte)Reply.ACK;
            _reply.totalBufferLen = (nNextPos - nCurPos);
            // Copies just the header and the bytes read, not the whole struct buffer.
            Array.Copy(StructConvert.StructToBytes(_reply), reply, _reply.totalBufferLen + 5);
            return _reply.totalBufferLen + 5;//2 + 1 + 2
        }
        public byte GetReplyResult()
        {
            return _reply.reply;
        }
        private void DisplayErrorText(string errMsg)
        {
            Output.OutputLog(errMsg);
        }
    }
    #endregion
    #endregion
}
