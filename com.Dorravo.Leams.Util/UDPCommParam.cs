/*
 * Shared constants and configuration structs for packet size limits, thread pool sizing and UDP
 * server settings. Each struct offers Init() for defaults and Init(src) to copy another instance
 * field by field.
 */
namespace com.Dorravo.Leams.Util
{
    public class UDPCommParam
    {
        /// <summary>
        /// The default BufferSize in UDPServerConfig uses this send limit.
        /// </summary>
        public const int MaxSendPackLen = 1024;
        public const int MaxReplyPackLen = 1024;
    }

    /// <summary>
    /// Fields correspond to MyThreadPool's constructor parameters, where maxThreads comes before
    /// minThreads, so keep that order when passing them on.
    /// </summary>
    public struct ThreadPoolConfig
    {
        public int InitialThreads;
        public int MinThreads;
        public int MaxThreads;
        public int MaxDormantThreads;
        public int PoolMaintPeriod;
        public int DispatchTimeout;
        public int MaxThreadsDispatchTimeout;

        /// <summary>
        /// As a struct, an instance stays all zero until Init is called.
        /// </summary>
        public void Init()
        {
            InitialThreads = 2;
            MinThreads = 2;
            MaxThreads = 10;
            MaxDormantThreads = 5;
            // PoolMaintPeriod and the two dispatch timeouts are in milliseconds, as MyThreadPool
            // passes them to WaitOne and WaitAny and compares them with tick counts.
            PoolMaintPeriod = 5000;
            DispatchTimeout = 100;
            MaxThreadsDispatchTimeout = 10000;
        }

        public void Init(ThreadPoolConfig src)
        {
            InitialThreads = src.InitialThreads;
            MinThreads = src.MinThreads;
            MaxThreads = src.MaxThreads;
            MaxDormantThreads = src.MaxDormantThreads;
            PoolMaintPeriod = src.PoolMaintPeriod;
            DispatchTimeout = src.DispatchTimeout;
            MaxThreadsDispatchTimeout = src.MaxThreadsDispatchTimeout;
        }
    };

    public struct UDPServerConfig
    {
        public long AddressToListenOn;

        public int PortToListenOn;

        public uint MaxFreeBuffers;

        public uint BufferSize;

        public bool UseTwoReadCard;

        public bool AutoShutdown;

        public void Init()
        {
            AddressToListenOn = 0;
            PortToListenOn = 5102;
            MaxFreeBuffers = 10;
            BufferSize = UDPCommParam.MaxSendPackLen;
            UseTwoReadCard = false;
            AutoShutdown = false;
        }

        public void Init(UDPServerConfig src)
        {
            AddressToListenOn = src.AddressToListenOn;
            PortToListenOn = src.PortToListenOn;
            MaxFreeBuffers = src.MaxFreeBuffers;
            BufferSize = src.BufferSize;
            UseTwoReadCard = src.UseTwoReadCard;
            AutoShutdown = src.AutoShutdown;
        }
    };
}
