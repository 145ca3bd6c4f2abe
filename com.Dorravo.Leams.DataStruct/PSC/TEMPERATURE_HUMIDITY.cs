/*
 * Defines three temperature and humidity status codes and an 18-byte packed reading: two status
 * bytes, then four signed 32-bit values for the limits and current readings.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 温湿度状态，正常，超出限值
    /// </summary>
    public enum TemperatureHumidityStatus
    {
       TH_NORMAL = 0,
        TH_EXCEED_UPPER = 1,
        TH_EXCEED_LOW = 2 
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TEMPERATURE_HUMIDITY
    {
        public Byte temperatureStatus; // 温度状态
        public Byte humidityStatus; // 湿度状态
        /// <summary>
        /// Int32 is signed, so negative values are allowed; at the same scale, -550 would mean
        /// -5.50 degrees.
        /// </summary>
        public Int32 temperatureLimit; // 温度限值，放大100倍，比如2325表示23.25摄氏度
        public Int32 humidityLimit; // 湿度限值，放大100倍，比如5050表示50.50%
        public Int32 temperature; // 当前温度
        public Int32 humidity; // 当前湿度
    }
}
