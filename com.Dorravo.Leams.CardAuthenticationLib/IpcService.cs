using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class IpcService : MarshalByRefObject
    {

        /// <summary>
        /// Matching rules read by ControllerProcess; until SetController runs this is null, and
        /// each process that passes the module check then raises an exception that the per-process
        /// catch logs.
        /// </summary>
        private Controller[] controller;
        /// <summary>
        /// 设置需保护的进程
        /// </summary>
        /// <param name="controller"></param>
        public void SetController(Controller[] controller)
        {
            // Replaces the whole rule set that the next ControllerProcess scan uses.
            this.controller = controller;
        }
        /// <summary>
        /// 添加待运行应用程序
        /// </summary>
        /// <param name="application"></param>
        public void AddWaitRunApp(string application)
        {
            // Holding the waiting-list lock keeps this read-copy-replace sequence from
            // interleaving with another add or with ClearWaitRunApp.
            lock (objWaitRunApp)
            {
                // Turns the marker !bynonspace! back into a space and !bynonquit! into a double
                // quote; this happens before splitting on the separator.
                application = application.Replace("!bynonspace!", " ").Replace("!bynonquit!", "\"");
                // Splits into application and arguments, dropping empty parts: "a.exe!zennorix!-x"
                // gives ["a.exe", "-x"], "a.exe!zennorix!" gives ["a.exe"], and an empty or
                // separator-only string gives no parts, so apps[0] throws.
                string[] apps = application.Split(new string[] { "!zennorix!" }, StringSplitOptions.RemoveEmptyEntries);

                string app = apps[0];
                // Missing arguments become an empty string so every entry still takes two slots;
                // any parts after the second are ignored.
                string args = apps.Length > 1 ? apps[1] : "";

                // Changes are made on a copy and published as a new array at the end, so a reader
                // of WaitRunApp never sees half of a pair.
                List<string> waitRunApp = new List<string>(_waitRunApp);

                // Even indexes hold application paths and odd indexes their arguments. For
                // ["a.exe","-x","b.exe",""] the even items are a.exe and b.exe. An application
                // already waiting is therefore not added again, even with different arguments.
                if (!waitRunApp.Where((s, i) => i % 2 == 0).Contains(app))
                {
                    waitRunApp.Add(app);
                    waitRunApp.Add(args);
                    _waitRunApp = waitRunApp.ToArray();
                }
            }
        }
        /// <summary>
        /// 待运行应用程序
        /// </summary>
        public string[] WaitRunApp
        {
            // Returns the current array without taking the lock; the layout is [app0, args0, app1,
            // args1, ...].
            get { return _waitRunApp; }
        }
        /// <summary>
        /// 清空待运行应用程序
        /// </summary>
        public void ClearWaitRunApp()
        {
            lock (objWaitRunApp)
            {
                // A new empty array is assigned rather than clearing in place, so arrays already
                // handed out keep their contents.
                _waitRunApp = new string[] { };
            }
        }
        /// <summary>
        /// 增加控制进程
        /// </summary>
        /// <param name="processID"></param>
        /// <param name="startTime"></param>
        public void AddControllerProcess(int processID, DateTime startTime)
        {
            // Both parallel arrays are read and replaced together under one lock so their lengths
            // stay equal.
            lock (objRunApp)
            {
                List<int> processIDs = new List<int>(_controllerProcess);
                List<DateTime> processTimes = new List<DateTime>(_controllerProcessTime);
                for (int i = 0; i < processIDs.Count; i++)
                {
                    // A process is identified by ID and start time together, because an ID can be
                    // reused by a later process; an identical pair is not added twice.
                    if (processIDs[i] == processID && processTimes[i] == startTime)
                    {
                        return;
                    }
                }
                processIDs.Add(processID);
                processTimes.Add(startTime);
                _controllerProcess = processIDs.ToArray();
                _controllerProcessTime = processTimes.ToArray();
            }
        }
        /// <summary>
        /// 解除控制进程
        /// </summary>
        /// <param name="processID"></param>
        /// <param name="startTime"></param>
        public void RemoveControllerProcess(int processID, DateTime startTime)
        {
            lock (objRunApp)
            {
                List<int> processIDs = new List<int>(_controllerProcess);
                List<DateTime> processTimes = new List<DateTime>(_controllerProcessTime);
                for (int i = 0; i < processIDs.Count; i++)
                {
                    if (processIDs[i] == processID && processTimes[i] == startTime)
                    {
                        processIDs.RemoveAt(i);
                        processTimes.RemoveAt(i);
                        // Steps the index back after a removal so the element shifted into slot i
                        // is checked too; every matching entry is removed.
                        i--;
                    }
                }
                _controllerProcess = processIDs.ToArray();
                _controllerProcessTime = processTimes.ToArray();
            }
        }
        /// <summary>
        /// 遍历待监控进程，列本机存在的应用程序
        /// </summary>
        /// <param name="processIDs"></param>
        /// <param name="processTime"></param>
        public void ControllerProcess(out int[] processIDs, out DateTime[] processTime)
        {
            try
            {
                // Per-process failures are caught inside the loop, so one process that cannot be
                // inspected does not end the scan.
                foreach (Process p in Process.GetProcesses())
                {
                    try
                    {
                        // Reading MainModule can throw for processes this account cannot open;
                        // that is handled by the Win32Exception catch below.
                        if (p.MainModule == null || p.MainModule.FileName == null)
                        {
                            continue;
                        }
                        string path = p.MainModule.FileName;
                        foreach(Controller controller in this.controller)
                        {
                            // The && operators bind tighter than ||, so each line is one complete
                            // rule. File needs the exact full path, Contains needs the text
                            // anywhere in the path, and MD5 compares the executable's hash with
                            // the stored value. The hash is computed only when the rule type is
                            // MD5.
                            if (controller.ControllerType == ControllerType.File && controller.File == path ||
                                controller.ControllerType == ControllerType.Contains && path.IndexOf(controller.File) >= 0 ||
                                controller.ControllerType == ControllerType.MD5 && FileMd5.GetMD5HashFromFile(path) == controller.File)
                            {
                                // The first matching rule is enough; AddControllerProcess takes
                                // the objRunApp lock itself and ignores a pair it already holds.
                                AddControllerProcess(p.Id, p.StartTime);
                                break;
                            }
                        }

                    }
                    catch (System.ComponentModel.Win32Exception myException)
                    {
                        // 尚未开始的进程中包含用户可读的特定相关信息（比如路径）。
                        // 如果你打算获取 MainModule.FileName等属性，这个问题需要分别处理。
                        // 开发人员有时不明确为什么有的进程抛出异常，这里做必要的说明。
                        //
                        // The running application process contains user readable specific 
                        // information (for example the path). You need to handle this issue 
                        // separately if you intend to catch Mainmodule.Filename and other 
                        // similar properties.
                        //
                        // This is why some developers cannot explain why some processes 
                        // throw exceptions.
                        Output.OutputLog("IpcService():" + p.ProcessName + " " + myException.Message);
                    }
                    catch (Exception ex)
                    {
                        Output.OutputLog("IpcService():" + p.ProcessName + " " + ex.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failure of the process enumeration itself; the current list is still
                // returned below.
                Output.OutputLog("IpcService():" + e.ToString());
            }

            // Returns the whole watched list, not only this scan's matches. Entries stay until
            // RemoveControllerProcess drops them, even after their processes exit.
            lock (objRunApp)
            {
                processIDs = _controllerProcess;
                processTime = _controllerProcessTime;
            }
        }

        /// <summary>
        /// objLogin guards the three login fields, objRunApp the two watched-process arrays and
        /// objWaitRunApp the waiting-application list.
        /// </summary>
        private object objLogin = new object();
        private object objRunApp = new object();
        private object objWaitRunApp = new object();

        /// <summary>
        /// Parallel arrays: index i of _controllerProcess and of _controllerProcessTime describe
        /// the same process.
        /// </summary>
        private int[] _controllerProcess = new int[] { };
        private DateTime[] _controllerProcessTime = new DateTime[] { };
        private string[] _waitRunApp = new string[] { };

        public static readonly string IpcPortName = "zennorixIpcServer";
        public static readonly string IpcName = "Ipc";
        public static readonly string IpcUrl = "ipc://" + IpcPortName + "/" + IpcName;

        /// <summary>
        /// These three fields form the single login slot; the ID and start time identify the owning
        /// process.
        /// </summary>
        private bool _isLogin;
        private int _processID;
        private DateTime _processDateTime;
        /// <summary>
        /// 当前登陆的进程ID
        /// </summary>
        public int ProcessID
        {
            // Read without a lock and without the liveness check IsLogin performs, so it can still
            // return the ID of an owner that has exited.
            get
            {
                return _processID;
            }
        }
        /// <summary>
        /// 检查是否在线
        /// </summary>
        public bool IsLogin
        {
            get
            {
                lock (objLogin)
                {
                    // If no running process matches the stored ID and start time, the login is
                    // cleared, so reading IsLogin frees the slot. For example, if owner 1234 with
                    // start time T exits, the next read finds no match, resets the fields and
                    // returns false.
                    if (_isLogin && Process.GetProcesses().FirstOrDefault(p => p.Id == _processID && p.StartTime == _processDateTime) == null)
                    {
                        _isLogin = false;
                        _processID = 0;
                        _processDateTime = new DateTime();
                    }
                    return _isLogin;
                }
            }
        }
        /// <summary>
        /// 当前登陆的进程ID
        /// </summary>
        public int LoginProcessID
        {
            get
            {
                return _processID;
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="processID"></param>
        /// <param name="processTime"></param>
        /// <returns></returns>
        public bool Login(int processID, DateTime processTime)
        {
            lock (objLogin)
            {
                // Only one owner at a time: while the slot is taken, Login returns false without
                // changing the owner, even for the same process. Login does not check whether the
                // owner is still running; only a read of IsLogin clears a dead owner.
                if (!_isLogin)
                {
                    _processID = processID;
                    _processDateTime = processTime;
                    _isLogin = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <returns></returns>
        public bool Logout()
        {
            lock (objLogin)
            {
                if (_isLogin)
                {
                    // The stored start time is left as it was; IsLogin compares it only while
                    // _isLogin is true.
                    _processID = 0;
                    _isLogin = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
