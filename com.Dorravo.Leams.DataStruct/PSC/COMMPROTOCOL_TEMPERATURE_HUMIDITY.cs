/*
 * Places the COMMPROTOCOL field directly ahead of the 18-byte temperature and humidity reading,
 * unpadded.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct COMMPROTOCOL_TEMPERATURE_HUMIDITY
    {
        public COMMPROTOCOL protocol;
        public TEMPERATURE_HUMIDITY temperature_humidity;
    }
}
