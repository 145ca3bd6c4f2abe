/*
 * Runs a background loop that, once per configured period, takes each controller the database
 * reports as needing offline records. It sends that controller its pending set records and then
 * its pending delete records through one shared SACOfflineRecordSender. Controllers whose sends
 * failed are flagged for another try, and Stop signals the shared event and waits for the loop to
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.DB.Db;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.EquipmentControllerService
{
    /// <summary>
    /// 定时向需要更新的电脑控制器推送离线授权记录（设置、删除）
    /// </summary>
    public class SACOfflineRecordServer : MyThread
    {
        private ManualResetEvent __shutdownEvent;
        /// <summary>
        /// Period between passes, used as the wait timeout, so the first pass runs only after one
        /// full period.
        /// </summary>
        private int __milliseconds;
        private SACOfflineRecordSender __sender;

        public SACOfflineRecordServer(int milliseconds)
        {
            __milliseconds = milliseconds;
            __shutdownEvent = new ManualResetEvent(false);
            __sender = new SACOfflineRecordSender();
        }

        public void Stop()
        {
            // Setting the event makes the loop's WaitOne return true, so Run leaves its loop at
            // the next check.
            __shutdownEvent.Set();
            Wait();
        }

        protected override void Run()
        {
            Output.OutputLog(String.Format("SACOfflineRecordServer.Run() - Start..."));
            // WaitOne returns false on timeout, which triggers a pass, and true once Stop sets the
            // event, which ends the loop; a pass already running still finishes first.
            while (!__shutdownEvent.WaitOne(__milliseconds))
            {
                try
                {
                    SendOfflineRecords();
                }
                catch (ExceptionEx e)
                {
                    // Only ExceptionEx is caught, so a failed pass is logged and the loop waits
                    // for the next period.
                    Output.OutputLog(String.Format("SACOfflineRecordServer.Run() - ExceptionEx: {0} - {1}", e.GetWhere(), e.GetMessage()));
                }
            }
            Output.OutputLog(String.Format("SACOfflineRecordServer.Run() - end!"));
        }

        private void SendOfflineRecords()
        {
            // These flags are written by the sender through ref and are shared by all controllers
            // in the pass; isFailed below is reset for each controller.
            bool isSended = false;
            bool isSuccessed = false;
            List<GetNextNeedUpdateOfflineRecordEquipmentController> failedControllers = new List<GetNextNeedUpdateOfflineRecordEquipmentController>();
            while (true)
            {
                bool isFailed = false;
                Accessor<GetNextNeedUpdateOfflineRecordEquipmentController> controller = new Accessor<GetNextNeedUpdateOfflineRecordEquipmentController>();
                controller.ExecuteProcedure();
                // The loop ends only when the procedure returns Result 0, so each call has to
                // yield another controller or the pass never finishes.
                if (controller.Data.Result == 0)
                {
                    break;
                }
                Guid equipmentId = controller.Data.ControllerId;
                string ip = controller.Data.IP;

                Accessor<GetUnupdatedOfflineRecordByIP> records = new Accessor<GetUnupdatedOfflineRecordByIP>();
                records.Data.ParamIP = ip;
                records.Data.ParamControllerType = controller.Data.ControllerType;
                // A null result from the procedure is treated as no records.
                foreach (GetUnupdatedOfflineRecordByIP record in records.ExecuteProcedure() ?? new List<GetUnupdatedOfflineRecordByIP>())
                {
                    __sender.AddOfflineRecord(equipmentId, ip, (uint)record.Card, record.UserName,
                        ToSystemTime(record.StartDate), ToSystemTime(record.EndDate), (uint)record.FlagId, ref isSended, ref isSuccessed);
                    // A record counts as failed only when the sender reports that something went
                    // out and did not succeed; no send at all is not a failure.
                    isFailed |= isSended && !isSuccessed;
                }
                // Completes the set-record transfer for this controller before any delete records
                // are added.
                __sender.SendOfflineRecord(ref isSended, ref isSuccessed);
                isFailed |= isSended && !isSuccessed;

                Accessor<GetUnupdatedDeleteOfflineRecordByIP> deletes = new Accessor<GetUnupdatedDeleteOfflineRecordByIP>();
                deletes.Data.ParamIP = ip;
                deletes.Data.ParamControllerType = controller.Data.ControllerType;
                foreach (GetUnupdatedDeleteOfflineRecordByIP record in deletes.ExecuteProcedure() ?? new List<GetUnupdatedDeleteOfflineRecordByIP>())
                {
                    __sender.AddDeleteOfflineRecord(equipmentId, ip, (uint)record.Card, (uint)record.FlagId, ref isSended, ref isSuccessed);
                    isFailed |= isSended && !isSuccessed;
                }
                __sender.SendDeleteOfflineRecord(ref isSended, ref isSuccessed);
                isFailed |= isSended && !isSuccessed;
                if (isFailed)
                {
                    // The whole controller row is kept so its IP and controller type can be
                    // flagged after the pass.
                    failedControllers.Add(controller.Data);
                }
            }
            // Failed controllers are flagged again, by IP and controller type, only after the loop
            // has finished.
            foreach (GetNextNeedUpdateOfflineRecordEquipmentController failedController in failedControllers)
            {
                //发送失败的控制器，下个周期重新推送其离线授权记录
                Accessor<SetNeedUpdateOfflineRecordControllerByIP> needUpdate = new Accessor<SetNeedUpdateOfflineRecordControllerByIP>();
                needUpdate.Data.IP = failedController.IP;
                needUpdate.Data.ControllerType = failedController.ControllerType;
                needUpdate.ExecuteProcedure();
                Output.OutputLog(String.Format("SACOfflineRecordServer.SendOfflineRecords() - 离线授权记录发送失败，下个周期重发:{0}", failedController.IP));
            }
        }

        /// <summary>
        /// Returns the SystemTime helper the sender takes, not the raw SYSTEMTIME struct the store
        /// uses.
        /// </summary>
        private static SystemTime ToSystemTime(DateTime time)
        {
            SystemTime systemTime = new SystemTime();
            systemTime.Init(time);
            return systemTime;
        }
    }
}
