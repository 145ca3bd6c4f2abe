/*
 * Base for processors that each handle one request type: a subclass names its request struct in
 * CmdType, parses a datagram in ProcessDatagram, and leaves the encoded answer in ReplyBuffer and
 * ReplyBufferLength for the caller to read afterward.
 */
using System;
using System.Net;

using com.Dorravo.Leams.DataStruct;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public abstract class CommandProcessor : ICommandProcessor
    {
        byte[] _replyBuffer;
        int _replyBufferLength;
        protected CommandContext _commandContext;

        public abstract Type CmdType { get; }
        public abstract bool NeedEncrypt { get; }
        public abstract bool ProcessDatagram(byte[] data, int dataLen);

        public byte[] ReplyBuffer { get { return _replyBuffer; } set { _replyBuffer = value; } }
        public int ReplyBufferLength { get { return _replyBufferLength; } set { _replyBufferLength = value; } }
        public EndPoint Sender { get { return _commandContext.Sender; } }
        /// <summary>
        /// StringIP and Port cast Sender to IPEndPoint, so both throw InvalidCastException if the
        /// context holds another kind of EndPoint.
        /// </summary>
        public string StringIP { get { return ((IPEndPoint)_commandContext.Sender).Address.ToString(); } }
        public int Port { get { return ((IPEndPoint)_commandContext.Sender).Port; } }

        public CommandProcessor(CommandContext commandContext)
        {
            _commandContext = commandContext;
        }
    }
}
