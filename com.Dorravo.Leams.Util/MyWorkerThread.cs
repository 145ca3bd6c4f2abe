/*
 * Worker loop for MyThreadPool. On each pass the worker asks the pool for a task through GetTask,
 * then blocks until the pool hands one over with SetWorkItem followed by Active(), or until
 * Close() wakes it to exit. It takes and clears the item, sets the shared received event and runs
 * the pool callbacks around ProcessWorkItem. An exception from a work item is logged and the loop
 * goes on. After Dispose() the loop ends without ThreadStopped being reported.
 */
using System;
using System.Threading;

namespace com.Dorravo.Leams.Util
{
    /// <summary>
    /// 线程池的工作者线程：向线程池领取任务并处理
    /// </summary>
    public abstract class MyWorkerThread : MyThread, IDisposable
    {
        private string _key;
        private object _workItem;
        private bool _isClose;
        private bool _isDisposed;
        /// <summary>
        /// Each Set releases one WaitOne. A Set that comes before the wait is kept, so Active() may
        /// be called before the thread reaches WaitOne.
        /// </summary>
        private AutoResetEvent _activeEvent;
        /// <summary>
        /// Passed in and shared with the caller; this class only sets it and never resets it.
        /// </summary>
        private ManualResetEvent _messageReceivedEvent;
        private MyThreadPool _pool;

        public MyWorkerThread(ManualResetEvent messageReceivedEvent, MyThreadPool pool)
        {
            _key = Guid.NewGuid().ToString();
            _activeEvent = new AutoResetEvent(false);
            _messageReceivedEvent = messageReceivedEvent;
            _pool = pool;
        }

        public string Key
        {
            get { return _key; }
        }

        public void SetWorkItem(object workItem)
        {
            _workItem = workItem;
        }

        public void Active()
        {
            _activeEvent.Set();
        }

        public void Close()
        {
            // The flag is set before the event so that the woken loop sees it and breaks instead
            // of processing.
            _isClose = true;
            _activeEvent.Set();
        }

        /// <summary>
        /// 强制终止：由线程池自己注销本线程
        /// </summary>
        public void Dispose()
        {
            // Marks the worker so that Run skips ThreadStopped on exit.
            _isDisposed = true;
            Close();
        }

        /// <summary>
        /// 处理一个任务
        /// </summary>
        protected abstract void ProcessWorkItem(object workItem);

        protected override void Run()
        {
            _pool.ThreadStarted(this);
            _pool.ThreadInitialised(this);
            while (true)
            {
                _pool.GetTask(this);
                _activeEvent.WaitOne();
                if (_isClose)
                {
                    break;
                }
                object workItem = _workItem;
                // The item is cleared so a later wake with no new SetWorkItem cannot reprocess the
                // same object.
                _workItem = null;
                _messageReceivedEvent.Set();
                _pool.ReceivedMessage(this);
                _pool.ProcessingStarted(this);
                try
                {
                    ProcessWorkItem(workItem);
                }
                catch (Exception ex)
                {
                    Output.OutputLog(string.Format("MyWorkerThread.Run - Exception:{0}", ex.Message));
                }
                _pool.ProcessingStopped(this);
            }
            if (!_isDisposed)
            {
                _pool.ThreadStopped(this);
            }
            _activeEvent.Close();
        }
    }
}
