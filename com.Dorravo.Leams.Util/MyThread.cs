/*
 * Start() runs the subclass's Run() on a background thread. Wait() joins that thread, and it
 * returns true at once if Start() was never called.
 */
using System;
using System.Threading;

namespace com.Dorravo.Leams.Util
{
    /// <summary>
    /// 线程基类：Start() 启动线程执行 Run()
    /// </summary>
    public abstract class MyThread
    {
        private Thread _thread;

        public void Start()
        {
            _thread = new Thread(new ThreadStart(Run));
            // A background thread does not keep the process alive after the foreground threads
            // end.
            _thread.IsBackground = true;
            _thread.Start();
        }

        protected abstract void Run();

        public bool Wait(int timeoutMillis)
        {
            return (null == _thread) || _thread.Join(timeoutMillis);
        }

        public void Wait()
        {
            Wait(Timeout.Infinite);
        }
    }
}
