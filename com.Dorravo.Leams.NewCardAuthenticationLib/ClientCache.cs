/*
 * Queues log-on and log-off records that could not reach the server and resends them from a worker
 * loop. Append turns a record struct into bytes, and Save stores it through DataStorageHepler
 * under _lock and then signals __newTaskEvent. Run waits on that event, the shutdown event or a
 * timeout. It loads the oldest stored record into __dataBuffer, sends it with a fresh
 * ClientController, and deletes it from storage only after a successful send. While a record is
 * pending, the wait timeout is __sendInterval so failed sends are retried; when nothing is
 * pending, the loop waits without a timeout.
 */
using System;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.Util;

using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class ClientCache : MyThread
    {
        private String __serverIP;
        private int __serverPort;
        private int __replyTimeout;

        /// <summary>
        /// Holds the oldest stored record, the one being sent; __dataRealLen is its length, and 0
        /// means nothing is pending.
        /// </summary>
        private Byte[] __dataBuffer;
        private int __dataRealLen;
        /// <summary>
        /// Serializes storage reads, writes and deletes between callers that append and the sending
        /// loop.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Current wait timeout for Run: Timeout.Infinite when idle, and __sendInterval (30000 ms)
        /// while a record is waiting to be resent.
        /// </summary>
        private int __timeout;
        private int __sendInterval;

        private ManualResetEvent __shutdownEvent;
        private ManualResetEvent __newTaskEvent;

        private byte[] __pKey;

        private int __keyLen;

        public ClientCache()
        {
            __dataBuffer = new Byte[1024];
            __dataRealLen = 0;

            __serverIP = "";
            __serverPort = 0;
            __replyTimeout = 0;
            __timeout = Timeout.Infinite;
            __sendInterval = 30000;

            __shutdownEvent = new ManualResetEvent(false);
            __newTaskEvent = new ManualResetEvent(false);

            __pKey = null;
            __keyLen = 0;
        }

        /// <summary>
        /// The finalizer only signals shutdown, so a running loop exits.
        /// </summary>
        ~ClientCache()
        {
            Stop();
        }

        /// <summary>
        /// Each Append overload builds one record struct, converts it to bytes and stores it. On
        /// success it wakes the loop; on storage failure it returns false and nothing is signalled.
        /// </summary>
        public bool Append(uint card, PROJECTINFO projectInfo, SystemTime onTime, System.Guid operationID)
        {
            COMMAND_ON_OFFLINE cmdOn = new COMMAND_ON_OFFLINE();
            cmdOn.Init();
            cmdOn.onCmd.card = card;
            cmdOn.onCmd.project.Init(projectInfo);
            cmdOn.onTime.Init(onTime.GetAsSystemTime());
            cmdOn.onCmd.operationID = operationID;

            Byte[] data = StructConvert.StructToBytes(cmdOn);

            if (!Save(data, data.Length))
                return false;
            else
            {
                __newTaskEvent.Set();

                return true;
            }
        }

        public bool Append(uint card, System.Guid operationID, FEEDBACK feedBack, SystemTime offTime)
        {
            COMMAND_OFF_OFFLINE cmdOff = new COMMAND_OFF_OFFLINE();
            cmdOff.Init();
            cmdOff.offCmd.card = card;

            cmdOff.offCmd.feedback.Init(feedBack);
            cmdOff.offCmd.operationID = operationID;          
            cmdOff.offTime.Init(offTime.GetAsSystemTime());
            
            Byte[] data = StructConvert.StructToBytes(cmdOff);

            if (!Save(data, data.Length))
                return false;
            else
            {
                __newTaskEvent.Set();

                return true;
            }
        }

        /// <summary>
        /// Convert.ToByte stores the flag as 1 for true and 0 for false.
        /// </summary>
        public bool Append(uint card, System.Guid operationID, FEEDBACK feedBack, SystemTime offTime, bool bIsSample, uint sampleNum)
        {
            COMMAND_OFF_OFFLINE_WITH_SAMPLE cmdOff = new COMMAND_OFF_OFFLINE_WITH_SAMPLE();
            cmdOff.Init();
            cmdOff.offCmd.card = card;
            cmdOff.offCmd.feedback.Init(feedBack);
            cmdOff.offCmd.operationID = operationID;
            cmdOff.offCmd.isSample = Convert.ToByte(bIsSample);
            cmdOff.offCmd.sampleNum = sampleNum;
            cmdOff.offTime.Init(offTime.GetAsSystemTime());

            Byte[] data = StructConvert.StructToBytes(cmdOff);

            if (!Save(data, data.Length))
                return false;
            else
            {
                __newTaskEvent.Set();

                return true;
            }
        }

        /// <summary>
        /// The key is copied as in Client.Init, so pKey must hold at least keyLen bytes.
        /// </summary>
        public void SetCommConfig(String ServerIP, int ServerPort, int waitAnswerTimeout, byte[] pKey, int keyLen)
        {
            __serverIP = ServerIP;
            __serverPort = ServerPort;
            __replyTimeout = waitAnswerTimeout;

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
        }

        /// <summary>
        /// Storage exceptions are logged and turned into false, so Append does not throw from here.
        /// </summary>
        private bool Save(Byte[] data, int dataLen)
        {
            bool bResult = true;

            lock (_lock)
            {
                try
                {
                    bResult = DataStorageHepler.SetCache(data);
                }
                catch(Exception e)
                {
                    Output.OutputLog(e.Message);
                    bResult = false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Only sets the event; Run sees it at its next wait and leaves the loop after any send in
        /// progress finishes.
        /// </summary>
        public void Stop()
        {
            __shutdownEvent.Set();
        }

        override protected void Run()
        {
            Output.OutputLog(string.Format("ClientCache.Run() - Start..."));
            // Both events are cleared at start, and SendFirstDataBlock then reads whatever is
            // already stored, so records saved before the loop began are still sent.
            __shutdownEvent.Reset();
            __newTaskEvent.Reset();

            WaitHandle[] waits = new WaitHandle[] { __shutdownEvent, __newTaskEvent };
            
            __dataRealLen = 0;

            SendFirstDataBlock();
            Output.OutputLog(string.Format("ClientCache.Run() - SendFirstDataBlock()."));
            bool bRun = true;

            while (bRun)
            {
                // WaitAny returns the lowest signalled index, so shutdown (index 0) wins when both
                // events are set.
                switch (WaitHandle.WaitAny(waits, __timeout))
                {
                    case 0:
                        bRun = false;
                        break;
                    case 1:
                        // Reset happens before reading, so an Append that arrives during the send
                        // sets the event again and is picked up on the next pass.
                        __newTaskEvent.Reset();

                        // Reloads the oldest record from storage and tries to send it; this may be
                        // the same record that is still pending.
                        SendFirstDataBlock();
                        Output.OutputLog(string.Format("ClientCache.Run() - _newTaskEvent - SendFirstDataBlock()."));
                        break;
                    // The timeout only fires while a record is pending, and the buffered record is
                    // resent without rereading storage.
                    case WaitHandle.WaitTimeout:
                        TrySendAgain();
                        Output.OutputLog(string.Format("ClientCache.Run() - WaitTimeout - TrySendAgain()."));
                        break;
                }
            }
            Output.OutputLog(string.Format("ClientCache.Run() - WaitTimeout - end!"));
        }

        private void SendFirstDataBlock()
        {
            Output.OutputLog(string.Format("ClientCache.SendFirstDataBlock() - begin..."));
            __dataRealLen = GetFirstDataBlock(__dataBuffer, 1024);
            TrySendAgain();
            Output.OutputLog(string.Format("ClientCache.SendFirstDataBlock() - end."));
        }

        /// <summary>
        /// Reads under _lock so a concurrent Save or delete cannot interleave. Errors are logged
        /// and count as an empty queue.
        /// </summary>
        private int GetFirstDataBlock(Byte[] dataBuffer, int bufferLen)
        {
            int readRealLen = 0;

            lock (_lock)
            {
                try
                {
                    Output.OutputLog(string.Format("ClientCache.GetFirstDataBlock() - begin..."));
                    readRealLen = ReadDataBlock(null, 1024, dataBuffer, bufferLen);
                    Output.OutputLog(string.Format("ClientCache.GetFirstDataBlock() - end."));
                }
                catch(Exception e)
                {
                    readRealLen = 0;
                    Output.OutputLog(e.Message);
                }
            }
            return readRealLen;
        }

        /// <summary>
        /// Returns the length of the oldest valid record copied into dataBuffer, or 0 if storage is
        /// empty. A record is deleted if it is empty, has an unknown type byte, is shorter than its
        /// struct or is longer than bufferLen. The next record is then read recursively, stopping
        /// when a delete reports 0.
        /// </summary>
        private int ReadDataBlock(FileStream fs, int fileSize, Byte[] dataBuffer, int bufferLen)
        {
            int totaldatalen = 0;

            object readObj = DataStorageHepler.GetCache();

            if (null == readObj)
            {
                return totaldatalen;
            }

            byte[] data = (byte[])readObj;
            if (data.Length < 1)
            {
                return DataStorageHepler.DeleteFirstCacheBlock() > 0 ? ReadDataBlock(fs, fileSize, dataBuffer, bufferLen) : 0;
            }

            // The first byte selects the record type, and that type's struct size sets how many
            // bytes are sent.
            switch (data[0])
            {
                case (byte)ONOFFLINE_TYPE.NETWORK_ONOFFLINE:
                    totaldatalen = Marshal.SizeOf(typeof(COMMAND_ON_OFFLINE));
                    break;
                case (byte)ONOFFLINE_TYPE.NETWORK_OFFOFFLINE:
                    totaldatalen = Marshal.SizeOf(typeof(COMMAND_OFF_OFFLINE));
                    break;
                case (byte)ONOFFLINE_TYPE.NETWORK_OFFOFFLINE_SAMPLE:
                    totaldatalen = Marshal.SizeOf(typeof(COMMAND_OFF_OFFLINE_WITH_SAMPLE));
                    break;
                default:
                    Output.OutputLog(string.Format("ClientCache.ReadDataBlock() - Illegal Command Code - {0}", data[0]));
                    //无法发送的记录删除，读下一条
                    return DataStorageHepler.DeleteFirstCacheBlock() > 0 ? ReadDataBlock(fs, fileSize, dataBuffer, bufferLen) : 0;
            }

            // Example: with bufferLen 1024, a record of 1100 bytes is dropped. A record longer
            // than its struct but within 1024 bytes is kept, and only its first totaldatalen bytes
            // are copied.
            if (data.Length < totaldatalen || data.Length > bufferLen)
            {
                Output.OutputLog(string.Format("ClientCache.ReadDataBlock() - Command Length Error - {0}", data[0]));
                return DataStorageHepler.DeleteFirstCacheBlock() > 0 ? ReadDataBlock(fs, fileSize, dataBuffer, bufferLen) : 0;
            }

            Array.Copy(data,dataBuffer, totaldatalen);
                       
            return totaldatalen;    
        }

        /// <summary>
        /// Sends the buffered record. On success it deletes that record from storage and loads the
        /// next one, which then waits for the next wake-up, at most __sendInterval ms. A failed
        /// send leaves the record buffered for the timed retry.
        /// </summary>
        private void TrySendAgain()
        {
            if (__dataRealLen > 0)
            {
                if (SendData(__dataBuffer, __dataRealLen))
                {           
                    if (DeleteFirstDataBlock(__dataRealLen) > 0)
                        __dataRealLen = GetFirstDataBlock(__dataBuffer, 1024);
                    else
                        __dataRealLen = 0;
                }
            }

            // The timeout set here is the one Run's next WaitAny uses.
            if (__dataRealLen > 0)
                __timeout = __sendInterval;//30 seconds
            else
                __timeout = Timeout.Infinite;
        }

        /// <summary>
        /// A new controller for each send picks up the address and key set by SetCommConfig.
        /// </summary>
        private bool SendData(Byte[] data, int dataLen)
        {
            ClientController clientController = new ClientController(__serverIP, __serverPort, __replyTimeout);
            clientController.SetKey(__pKey, __keyLen);

            return clientController.SendData(data, dataLen);
        }

        /// <summary>
        /// Returns DataStorageHepler's result, and a positive value is taken as a successful
        /// delete. An exception gives 0, which makes TrySendAgain clear the buffered record.
        /// </summary>
        private int DeleteFirstDataBlock(int dataBlockLen)
        {
            int writeLen = 0;

            lock (_lock)
            {
                try
                {
                    Output.OutputLog(string.Format("ClientCache.DeleteFirstDataBlock() - begin..."));
                    writeLen = DataStorageHepler.DeleteFirstCacheBlock();
                    Output.OutputLog(string.Format("ClientCache.DeleteFirstDataBlock() - end."));
                }
                catch(Exception e)
                {
                    writeLen = 0;
                    Output.OutputLog(e.Message);
                }
            }

            return writeLen ;
        }
    }
}
