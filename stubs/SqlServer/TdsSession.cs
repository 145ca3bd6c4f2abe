/*
 * Each connection runs its own session: it reads whole TDS messages, builds the response tokens in
 * a buffer and sends them as reply packets. Unlike SQL Server, it sends every result column as one
 * of six types and runs all SQL and procedures through SQLite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Leams.Stubs.SqlServer
{
    /// <summary>
    /// TDS 的类型描述（TYPE_INFO）：INTN、BITN、GUIDN、DATETIMN、BIGVARCHR、NVARCHAR
    /// </summary>
    class TypeInfo
    {
        public const byte INTN = 0x26, BITN = 0x68, GUIDN = 0x24, DATETIMN = 0x6F, BIGVARCHR = 0xA7, NVARCHAR = 0xE7;
        // SQL_Latin1_General_CP1_CI_AS
        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public byte Type;
        public int Length;
        public byte[] Collation = DefaultCollation;

        public TypeInfo(byte type, int length)
        {
            Type = type;
            Length = length;
        }

        public bool IsText
        {
            get { return Type == BIGVARCHR || Type == NVARCHAR; }
        }

        public Encoding Encoding
        {
            // The collation bytes received are kept but not used: BIGVARCHR text is always decoded
            // as code page 28591 (Latin-1), whereas SQL Server takes the code page from the
            // collation.
            get { return (Type == NVARCHAR) ? Encoding.Unicode : Encoding.GetEncoding(28591); }
        }

        // 结果集的列类型由 SQLite 的列类型决定（见 schema.sql 开头）
        public static TypeInfo ForColumn(Type type)
        {
            // Integer columns of every width, long included, are described as 4-byte INTN, whereas
            // SQL Server describes a bigint column with length 8.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte))
                return new TypeInfo(INTN, 4);
            if (type == typeof(bool))
                return new TypeInfo(BITN, 1);
            if (type == typeof(Guid))
                return new TypeInfo(GUIDN, 16);
            if (type == typeof(DateTime))
                return new TypeInfo(DATETIMN, 8);
            // Every other column type, including floating-point numbers, is sent as NVARCHAR text
            // rather than under its own TDS type as SQL Server would send it.
            return new TypeInfo(NVARCHAR, 8000);
        }

        public static TypeInfo Read(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case INTN:
                case BITN:
                case GUIDN:
                case DATETIMN:
                    return new TypeInfo(type, r.ReadByte());
                case BIGVARCHR:
                case NVARCHAR:
                    TypeInfo ti = new TypeInfo(type, r.ReadUInt16());
                    ti.Collation = r.ReadBytes(5);
                    return ti;
                default:
                    throw new NotSupportedException(String.Format("TDS type 0x{0:X2} is not supported by the stand-in", type));
            }
        }

        public void Write(BinaryWriter w)
        {
            w.Write(Type);
            if (IsText)
            {
                w.Write((ushort)Length);
                w.Write(Collation);
            }
            else
            {
                w.Write((byte)Length);
            }
        }

        public object ReadValue(BinaryReader r)
        {
            if (IsText)
            {
                byte[] data;
                if (Length == 0xFFFF)
                {
                    // PLP: 总长度，然后是各段（段长 + 数据），以长度 0 的段结束
                    if (r.ReadUInt64() == UInt64.MaxValue)
                        return null;
                    MemoryStream ms = new MemoryStream();
                    for (uint n = r.ReadUInt32(); n > 0; n = r.ReadUInt32())
                    {
                        ms.Write(r.ReadBytes((int)n), 0, (int)n);
                    }
                    data = ms.ToArray();
                }
                else
                {
                    ushort n = r.ReadUInt16();
                    if (n == 0xFFFF)
                        return null;
                    data = r.ReadBytes(n);
                }
                return Encoding.GetString(data);
            }

            int len = r.ReadByte();
            if (len == 0)
                return null;
            switch (Type)
            {
                case BITN:
                    return r.ReadByte() != 0;
                case GUIDN:
                    return new Guid(r.ReadBytes(16));
                case DATETIMN:
                    // 1900-01-01 起的天数，与当天的 1/300 秒数
                    return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() / 0.3);
                default:
                    return (len == 8) ? r.ReadInt64() : (len == 4) ? r.ReadInt32() : (len == 2) ? r.ReadInt16() : (long)r.ReadByte();
            }
        }

        public void WriteValue(BinaryWriter w, object value)
        {
            bool isNull = (value == null || value is DBNull);
            if (IsText)
            {
                byte[] data = isNull ? null : Encoding.GetBytes(Convert.ToString(value));
                if (Length == 0xFFFF)
                {
                    w.Write(isNull ? UInt64.MaxValue : (ulong)data.Length);
                    if (!isNull)
                    {
                        w.Write((uint)data.Length);
                        w.Write(data);
                        w.Write((uint)0);
                    }
                }
                else
                {
                    w.Write(isNull ? (ushort)0xFFFF : (ushort)data.Length);
                    if (!isNull)
                        w.Write(data);
                }
                return;
            }

            if (isNull)
            {
                w.Write((byte)0);
                return;
            }
            w.Write((byte)Length);
            switch (Type)
            {
                case BITN:
                    w.Write((byte)(Convert.ToBoolean(value) ? 1 : 0));
                    break;
                case GUIDN:
                    w.Write(((value is Guid) ? (Guid)value : new Guid(value.ToString())).ToByteArray());
                    break;
                case DATETIMN:
                    DateTime d = Convert.ToDateTime(value);
                    w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                default:
                    if (Length == 8)
                        w.Write(Convert.ToInt64(value));
                    else if (Length == 4)
                        w.Write(Convert.ToInt32(value));
                    else if (Length == 2)
                        w.Write(Convert.ToInt16(value));
                    else
                        w.Write(Convert.ToByte(value));
                    break;
            }
        }
    }

    /// <summary>
    /// RPC 请求中的一个参数
    /// </summary>
    class Parameter
    {
        public string Name;
        public bool IsOutput;
        public TypeInfo Type;
        public object Value;
    }

    /// <summary>
    /// 一个客户端连接上的 TDS 会话：PRELOGIN、LOGIN7，然后是 SQL 批处理与 RPC 请求
    /// </summary>
    class TdsSession
    {
        // 包类型
        const byte SQL_BATCH = 0x01, RPC = 0x03, REPLY = 0x04, ATTENTION = 0x06, LOGIN7 = 0x10, PRELOGIN = 0x12;
        // 令牌
        const byte COLMETADATA = 0x81, ROW = 0xD1, RETURNSTATUS = 0x79, RETURNVALUE = 0xAC, ERROR = 0xAA,
            LOGINACK = 0xAD, ENVCHANGE = 0xE3, DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
        // DONE 的状态位
        const ushort DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
        const int PACKET_SIZE = 4096;

        private TcpClient _client;
        private NetworkStream _stream;
        private Database _db;
        private MemoryStream _reply = new MemoryStream();
        private BinaryWriter _w;

        public TdsSession(TcpClient client, Database db)
        {
            _client = client;
            _stream = client.GetStream();
            _db = db;
            _w = new BinaryWriter(_reply, Encoding.Unicode);
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    try
                    {
                        Dispatch(type, message);
                    }
                    catch (Exception ex)
                    {
                        // SQLite 的错误或不支持的请求：回答错误，连接继续
                        _reply.SetLength(0);
                        // Every failure is reported as error 50000 with severity 16, instead of
                        // the specific error number and severity that SQL Server would send.
                        Error(50000, ex.Message);
                        Done(DONE, DONE_ERROR, 0);
                    }
                    Send();
                }
            }
            catch (Exception)
            {
                // 连接断开
            }
            finally
            {
                _client.Close();
            }
        }

        private void Dispatch(byte type, byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            switch (type)
            {
                case PRELOGIN:
                    PreLogin();
                    break;
                case LOGIN7:
                    Login();
                    break;
                case SQL_BATCH:
                    SkipAllHeaders(r);
                    Batch(Encoding.Unicode.GetString(r.ReadBytes(message.Length)));
                    break;
                case RPC:
                    SkipAllHeaders(r);
                    Rpc(r);
                    break;
                case ATTENTION:
                    // Only acknowledged: each request is handled to the end before the next
                    // message is read, so there is never a running batch to cancel, unlike SQL
                    // Server.
                    Done(DONE, DONE_ATTN, 0);
                    break;
                default:
                    throw new NotSupportedException(String.Format("TDS packet type 0x{0:X2} is not supported by the stand-in", type));
            }
        }

        // 读一个完整的消息（可能跨多个包）；连接关闭时返回 null
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(header, 8))
                    return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] data = new byte[length - 8];
                if (!ReadFully(data, data.Length))
                    return null;
                message.Write(data, 0, data.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            for (int n = 0, got; n < count; n += got)
            {
                got = _stream.Read(buffer, n, count - n);
                if (got <= 0)
                    return false;
            }
            return true;
        }

        // 把 _reply 中的令牌分包发出
        private void Send()
        {
            byte[] data = _reply.ToArray();
            _reply.SetLength(0);
            byte packetId = 1;
            int offset = 0;
            do
            {
                int n = Math.Min(PACKET_SIZE - 8, data.Length - offset);
                bool last = (offset + n == data.Length);
                byte[] packet = new byte[n + 8];
                packet[0] = REPLY;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, n);
                _stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < data.Length);
        }

        private static void SkipAllHeaders(BinaryReader r)
        {
            r.BaseStream.Position = r.ReadUInt32();
        }

        private void PreLogin()
        {
            // 选项（令牌、偏移、长度，大端）：VERSION 12.0.2000, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT, MARS 关
            byte[] options = { 0x00, 0x01, 0x02, 0x04 };
            byte[][] values = { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                _w.Write(new byte[] { options[i], (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length });
                offset += values[i].Length;
            }
            _w.Write((byte)0xFF);
            foreach (byte[] value in values)
            {
                _w.Write(value);
            }
        }

        private void Login()
        {
            // 排序规则
            WithLength(ENVCHANGE, w =>
            {
                w.Write((byte)7);
                w.Write((byte)5);
                w.Write(TypeInfo.DefaultCollation);
                w.Write((byte)0);
            });
            // TDS 7.4, "Microsoft SQL Server" 12.0.2000
            WithLength(LOGINACK, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                WriteBVarChar(w, "Microsoft SQL Server");
                w.Write(new byte[] { 12, 0, 0x07, 0xD0 });
            });
            Done(DONE, 0, 0);
        }

        private void Batch(string text)
        {
            WriteResults(_db.Execute(Database.Split(text), NewParameters()), DONE);
            Done(DONE, 0, 0);
        }

        private void Rpc(BinaryReader r)
        {
            ushort nameLength = r.ReadUInt16();
            // 以编号调用的只支持 sp_executesql (10)
            string name = (nameLength == 0xFFFF) ? ((r.ReadUInt16() == 10) ? "sp_executesql" : "?") : new string(r.ReadChars(nameLength));
            r.ReadUInt16();

            List<Parameter> parameters = new List<Parameter>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                Parameter p = new Parameter();
                p.Name = new string(r.ReadChars(r.ReadByte()));
                p.IsOutput = (r.ReadByte() & 0x01) != 0;
                p.Type = TypeInfo.Read(r);
                p.Value = p.Type.ReadValue(r);
                parameters.Add(p);
            }

            // sp_executesql: 第一个参数是 SQL 文本，第二个是参数声明
            List<string> statements;
            int first = 0;
            if (name == "sp_executesql")
            {
                statements = Database.Split((string)parameters[0].Value);
                first = 2;
            }
            else
            {
                statements = _db.Procedure(name);
            }
            if (statements == null)
            {
                Error(2812, String.Format("Could not find stored procedure '{0}'.", name), 62);
                Done(DONEPROC, DONE_ERROR, 0);
                return;
            }

            Dictionary<string, object> values = NewParameters();
            for (int i = first; i < parameters.Count; i++)
            {
                values[parameters[i].Name] = parameters[i].Value;
            }
            WriteResults(_db.Execute(statements, values), DONEINPROC);
            _w.Write(RETURNSTATUS);
            // The return status is always 0, whereas SQL Server sends the value of the procedure's
            // RETURN statement.
            _w.Write(0);
            for (int i = first; i < parameters.Count; i++)
            {
                Parameter p = parameters[i];
                if (p.IsOutput)
                {
                    _w.Write(RETURNVALUE);
                    _w.Write((ushort)i);
                    WriteBVarChar(_w, p.Name);
                    _w.Write((byte)0x01);
                    _w.Write((uint)0);
                    _w.Write((ushort)0x0001);
                    p.Type.Write(_w);
                    p.Type.WriteValue(_w, values[p.Name]);
                }
            }
            Done(DONEPROC, 0, 0);
        }

        private static Dictionary<string, object> NewParameters()
        {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        private void WriteResults(List<ResultSet> results, byte doneToken)
        {
            foreach (ResultSet rs in results)
            {
                if (rs.Names == null)
                {
                    Done(doneToken, DONE_MORE | DONE_COUNT, rs.RecordsAffected);
                    continue;
                }
                TypeInfo[] types = new TypeInfo[rs.Names.Length];
                _w.Write(COLMETADATA);
                _w.Write((ushort)types.Length);
                for (int i = 0; i < types.Length; i++)
                {
                    types[i] = TypeInfo.ForColumn(rs.Types[i]);
                    _w.Write((uint)0);
                    _w.Write((ushort)0x0001);
                    types[i].Write(_w);
                    WriteBVarChar(_w, rs.Names[i]);
                }
                foreach (object[] row in rs.Rows)
                {
                    _w.Write(ROW);
                    for (int i = 0; i < types.Length; i++)
                    {
                        types[i].WriteValue(_w, row[i]);
                    }
                }
                Done(doneToken, DONE_MORE | DONE_COUNT, rs.Rows.Count);
            }
        }

        private void Done(byte token, ushort status, long count)
        {
            _w.Write(token);
            _w.Write(status);
            _w.Write((ushort)0);
            _w.Write(count);
        }

        private void Error(int number, string message, byte state = 1)
        {
            WithLength(ERROR, w =>
            {
                w.Write(number);
                w.Write(state);
                w.Write((byte)16);
                w.Write((ushort)message.Length);
                w.Write(Encoding.Unicode.GetBytes(message));
                WriteBVarChar(w, "");
                WriteBVarChar(w, "");
                w.Write(1);
            });
        }

        // 令牌 + 长度（USHORT）+ 内容
        private void WithLength(byte token, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            body(new BinaryWriter(ms, Encoding.Unicode));
            _w.Write(token);
            _w.Write((ushort)ms.Length);
            _w.Write(ms.ToArray());
        }

        private static void WriteBVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
