/*
 * Holds card online and offline command records in a persistent cache and forwards them one at a
 * time to a server from a background loop. Each Append overload converts a command struct to
 * bytes, stores it through Save, and signals __newTaskEvent. Run waits on the shutdown and
 * new-task events. On a new task it loads the oldest cached record into __dataBuffer and tries to
 * send it. On a timeout it retries the record it already holds. After a successful send the record
 * is deleted and the next one is loaded, so records leave the store in order.
 */
using System;
using System.IO;
using System.Threading;

using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class ClientCache:MyThread
    {
        /// <summary>
        /// Serializes access to the cache store between the Append callers and the sending thread.
        /// </summary>
        private object _lock = new object();

        private string __ip;
        private string __serverIP;
        private int    __serverPort;
        private int __replyTimeout;

        /// <summary>
        /// Holds the oldest cached record while it is being sent; __dataRealLen is its length, and
        /// zero means nothing is pending.
        /// </summary>
        private byte[] __dataBuffer;
        private int    __dataRealLen;

        /// <summary>
        /// The wait Run uses is infinite when nothing is pending, or __sendInterval (30000 ms)
        /// while a record waits for a retry.
        /// </summary>
        private int __timeout;
        private int __sendInterval;

        private ManualResetEvent __shutdownEvent;
        private ManualResetEvent __newTaskEvent;

        private byte[] __pKey;
        private int __keyLen;

        public ClientCache()
        {
            __dataBuffer = new byte[1024];
            __dataRealLen = 0;
            __serverIP = "";
            __serverPort = 0;
            __replyTimeout = 0;
            __timeout = Timeout.Infinite;
            __sendInterval = 1000 * 30;
            __shutdownEvent = new ManualResetEvent(false);
            __newTaskEvent = new ManualResetEvent(false);
            __pKey = null;
            __keyLen = 0;
        }

        ~ClientCache()
        {
            Stop();
        }

        /// <summary>
        /// Builds an online record, stores it, and wakes the sending thread; if storing fails it
        /// returns false and does not wake the thread.
        /// </summary>
        public bool Append(uint card, PROJECTINFO projectInfo, SystemTime onTime, Guid operationID)
        {
            COMMAND_ON_OFFLINE onl = new COMMAND_ON_OFFLINE();
            onl.Init();
            onl.onCmd.card = card;
            onl.onCmd.project.Init( projectInfo );
            onl.onTime.Init( onTime.GetAsSystemTime() );
            onl.onCmd.operationID = operationID;
            
            byte[] data = StructConvert.StructToBytes(onl);
            if (!Save(data, data.Length))
                return false;

            __newTaskEvent.Set();

            return true;
        }

        /// <summary>
        /// Follows the same flow for an offline record with the sample flag, stored as 0 or 1, and
        /// the sample count.
        /// </summary>
        public bool Append(uint card, Guid operationID, FEEDBACK feedBack, SystemTime offTime, bool bIsSample, uint sampleNum)
        {
            COMMAND_OFF_OFFLINE_WITH_SAMPLE offl = new COMMAND_OFF_OFFLINE_WITH_SAMPLE();
            offl.Init();
            offl.offCmd.card = card;
            offl.offCmd.feedback.Init( feedBack );
            offl.offCmd.operationID = operationID;
            offl.offCmd.isSample = Convert.ToByte(bIsSample);
            offl.offCmd.sampleNum = sampleNum;
            offl.offTime.Init(offTime.GetAsSystemTime());

            byte[] data = StructConvert.StructToBytes(offl);
            if (!Save(data, data.Length))
                return false;

            __newTaskEvent.Set();

            return true;
        }

        /// <summary>
        /// Offline record without sample fields; its own command type gives it its own expected
        /// size in ReadDataBlock.
        /// </summary>
        public bool Append(uint card, Guid operationID, FEEDBACK feedBack, SystemTime offTime)
        {
            COMMAND_OFF_OFFLINE offl = new COMMAND_OFF_OFFLINE();
            offl.Init();
            offl.offCmd.card = card;
            offl.offCmd.feedback.Init(feedBack);
            offl.offCmd.operationID = operationID;
            offl.offTime.Init( offTime.GetAsSystemTime() );

            byte[] data = StructConvert.StructToBytes(offl);
            if (!Save(data, data.Length))
                return false;

            __newTaskEvent.Set();

            return true;
        }

        /// <summary>
        /// These values are read on every send, so a change applies to the next attempt. The key is
        /// copied, so later changes to the caller's array have no effect; keyLen must not exceed
        /// the length of pKey, or Array.Copy throws.
        /// </summary>
        public void SetCommConfig(string ip, string ServerIP, int ServerPort, int waitAnswerTimeout, 
            byte[] pKey, int keyLen)
        {
            this.__ip = ip;
            this.__serverIP = ServerIP;
            this.__serverPort = ServerPort;
            this.__replyTimeout = waitAnswerTimeout;
            if (pKey != null)
            {
                __keyLen = keyLen;
                __pKey = new byte[__keyLen];
                Array.Copy(pKey, __pKey, __keyLen);
            }
            else
            {
                __keyLen = 0;
                __pKey = null;
            }
        }

        /// <summary>
        /// Exceptions from the store are logged and returned as false.
        /// </summary>
        private bool Save(byte[] data, int dataLen)
        {
            bool isSuccess = true;
            lock (_lock)
            {
                try
                {
                    isSuccess = DataStorageHepler.SetCache(data);
                }
                catch (Exception e)
                {
                    Output.OutputLog(e.ToString());
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        public void Stop()
        {
            __shutdownEvent.Set();
        }

        protected override void Run()
        {
            Output.OutputLog(String.Format("ClientCache.Run() - Start..."));

            // Clears any signal from before start; the first read below already picks up records
            // appended earlier.
            __newTaskEvent.Reset();

            WaitHandle[] handles = { __shutdownEvent, __newTaskEvent};

            __dataRealLen = 0;

            //第一次需要发送
            SendFirstDataBlock();
            Output.OutputLog( String.Format("ClientCache.Run() - SendFirstDataBlock().") );

            Boolean bContinue = true;
            while (bContinue)
            {
                // Index 0 is shutdown and ends the loop; index 1 is a new record; WaitTimeout
                // means the retry interval for the held record has passed.
                switch (WaitHandle.WaitAny(handles, __timeout))
                {
                    case 0:
                        bContinue = false;
                        break;

                    case 1:
                        // Reset comes before the read, so an Append that happens during the read
                        // sets the event again and is not lost.
                        __newTaskEvent.Reset();
                        SendFirstDataBlock();
                        Output.OutputLog(String.Format("ClientCache.Run() - _newTaskEvent - SendFirstDataBlock()."));
                        break;

                    case System.Threading.WaitHandle.WaitTimeout:
                        TrySendAgain();
                        Output.OutputLog(String.Format("ClientCache.Run() - WaitTimeout - TrySendAgain()."));
                        break;

                    default:
                        break;
                }
            }
            // If the shutdown signal stayed set, any later wait would return at once.
            __shutdownEvent.Reset();
                        Output.OutputLog(String.Format("ClientCache.Run() - WaitTimeout - end!"));

        }

        private void SendFirstDataBlock()
        {
            Output.OutputLog(String.Format("ClientCache.SendFirstDataBlock() - begin..."));

            // The buffer size of 1024 is also the limit on record length that ReadDataBlock
            // checks.
            __dataRealLen = GetFirstDataBlock(__dataBuffer, 1024);
            TrySendAgain();

            Output.OutputLog(String.Format("ClientCache.SendFirstDataBlock() - end."));
        }

        private int GetFirstDataBlock(byte[] dataBuffer, int bufferLen)
        {
            int dataLen = 0;

            lock (_lock)
            {
                try
                {
                    Output.OutputLog(String.Format("ClientCache.GetFirstDataBlock() - begin..."));

                    dataLen = ReadDataBlock(null, 1024, dataBuffer, bufferLen);

                    Output.OutputLog(String.Format("ClientCache.GetFirstDataBlock() - end."));
                }
                catch (Exception e)
                {
                    dataLen = 0;
                    Output.OutputLog(e.ToString());
                }
            }

            return dataLen;
        }

        private int ReadDataBlock(FileStream fs, int fileSize, byte[] dataBuffer, int bufferLen)
        {
            int dataBlockLen = 0;

            // Reads the oldest stored record without removing it; a record is removed only after a
            // successful send or when it is rejected below.
            object dataObj = DataStorageHepler.GetCache();
            if (dataObj == null)
                return dataBlockLen;

            byte[] data = (byte[])dataObj;
            if (data.Length < 1)
                return DataStorageHepler.DeleteFirstCacheBlock() > 0 ? ReadDataBlock(fs, fileSize, dataBuffer, bufferLen) : 0;

            // The first byte of a record selects its command type, which fixes the expected size
            // through Marshal.SizeOf.
            switch (data[0])
            {
                case (byte)Command.COMMAND_ON_OFFLINE:
                    dataBlockLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(COMMAND_ON_OFFLINE));
                    break;

                case (byte)Command.COMMAND_OFF_OFFLINE:
                    dataBlockLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(COMMAND_OFF_OFFLINE));
                    break;

                case (byte)Command.COMMAND_OFF_OFFLINE_WITH_SAMPLE:
                    dataBlockLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(COMMAND_OFF_OFFLINE_WITH_SAMPLE));
                    break;

                default:
                    Output.OutputLog(String.Format("ClientCache.ReadDataBlock() - Illegal Command Code - {0}", data[0]));
                    //无法发送的记录删除，读下一条
                    return DataStorageHepler.DeleteFirstCacheBlock() > 0 ? ReadDataBlock(fs, fileSize, dataBuffer, bufferLen) : 0;
            }

            // Example: a record shorter than its struct size, or longer than 1024 bytes, is
            // dropped; a longer record that fits the buffer is cut to the struct size by the copy
            // below.
            if (data.Length < dataBlockLen || data.Length > bufferLen)
            {
                Output.OutputLog(String.Format("ClientCache.ReadDataBlock() - Command Length Error - {0}", data[0]));
                return DataStorageHepler.DeleteFirstCacheBlock() > 0 ? ReadDataBlock(fs, fileSize, dataBuffer, bufferLen) : 0;
            }

            Array.Copy(data, dataBuffer, dataBlockLen);

            return dataBlockLen;
        }

        private void TrySendAgain()
        {
            // Nothing is sent when no record is held; a failed send keeps the record so the
            // timeout path retries it.
            if( __dataRealLen > 0 && SendData(__dataBuffer, __dataRealLen))
            {
                //发送成功，则删除该块数据
                if (this.DeleteFirstDataBlock(__dataRealLen) > 0)
                    __dataRealLen = GetFirstDataBlock(__dataBuffer, 1024);
                else
                    __dataRealLen = 0;
            }

            // Example: after a failed send __dataRealLen stays positive, so Run waits 30 s before
            // it calls TrySendAgain; once the store is empty the wait becomes infinite until
            // Append signals.
            if (__dataRealLen > 0)
                __timeout = __sendInterval;
            else
                __timeout = Timeout.Infinite;
        }

        private bool SendData(byte[] data, int dataLen)
        {
            // A new client is built for every attempt, and the key is applied through its
            // UniqueCodeClient view.
            ClientController client = new ClientController(__ip, __serverIP, __serverPort, __replyTimeout);
            ((UniqueCodeClient)client).SetKey(__pKey, __keyLen);
            return client.SendData(data, dataLen);
        }

        /// <summary>
        /// Returns the store's result, or zero after a logged exception; TrySendAgain reads the
        /// next record only when this is positive.
        /// </summary>
        private int DeleteFirstDataBlock(int dataBlockLen)
        {
            int dataLen = 0;

            lock (_lock)
            {
                try
                {
                    Output.OutputLog(String.Format("ClientCache.DeleteFirstDataBlock() - begin..."));

                    dataLen = DataStorageHepler.DeleteFirstCacheBlock();

                    Output.OutputLog(String.Format("ClientCache.DeleteFirstDataBlock() - end."));
                }
                catch (Exception e)
                {
                    dataLen = 0;

                    Output.OutputLog(e.ToString());
                }
            }

            return dataLen;
        }
    }

}
