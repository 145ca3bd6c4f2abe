/*
 * Contracts for a factory that turns a command byte and context into a processor, and for datagram
 * processing.
 */
using com.Dorravo.Leams.UDPFrameworkLib;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public interface ICommandProcessFactory {
        CommandProcessor CreateCmdProcessor( byte cmd, CommandContext commandContext );
    }

    public interface ICommandProcessor {
        bool ProcessDatagram(byte[] data, int dataLen);
    }

}
