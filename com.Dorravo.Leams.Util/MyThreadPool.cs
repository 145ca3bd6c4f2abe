/*
 * Abstract worker pool driven by Run, which starts the initial workers and then loops. Items
 * queued by Dispatch go through HandleDispatch to PostTask, which hands them to an idle worker;
 * workers asking through GetTask either take a pending item or wait in the idle queue.
 * HandleDispatch blocks each item until a worker sets the shared completion event, starting one
 * extra worker if the wait times out while all are busy. Surplus idle workers get close items.
 * Shutdown posts one close item per active worker and waits for the pool to empty. Subclasses
 * supply CreateWorkerThread and may override the On hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace com.Dorravo.Leams.Util
{
    public abstract class MyThreadPool: MyThread, IDisposable
    {
        
        #region private

        /// <summary>
        /// Cast to uint so that now minus lastTicks wraps correctly when Environment.TickCount
        /// rolls over: last 4294967000 and now 200 give 496.
        /// </summary>
        private static uint GetTickCount() { return (uint)Environment.TickCount; }

        /// <summary>
        /// Set only by Run when it sees the shutdown event; read through IsShutdown.
        /// </summary>
        bool _isShutdown;
   

        int _initialThreads;
        int _minThreads;
        int _maxThreads;
        int _maxDormantThreads;

        /// <summary>
        /// Changed through Interlocked by the worker callbacks; active minus processing is taken as
        /// the number of dormant workers.
        /// </summary>
        int _activeThreads;
        int _initialisedThreads;
        int _processingThreads;

        /// <summary>
        /// Workers keyed by their Key and guarded by threadlock; emptying it sets _poolEmptyEvent.
        /// </summary>
        Dictionary<string, MyWorkerThread> _pool;
        /// <summary>
        /// Items from Dispatch waiting for Run, guarded by locking the queue itself.
        /// </summary>
        Queue<WorkItem> _waitQueue;
        /// <summary>
        /// Pending items and idle workers, both guarded by tasklock; since PostTask and GetTask
        /// each either take from one queue or add to the other, at most one of the two is non-empty
        /// at any time.
        /// </summary>
        Queue<WorkItem> _dispatchTaskQueue;
        Queue<MyWorkerThread> _dispatchThreadQueue;

        int _poolMaintPeriod;
        int _dispatchTimeout;
        int _maxThreadsDispatchTimeout;
		
	    ManualResetEvent _shutdownEvent;
        /// <summary>
        /// Auto-reset and wakes Run from its idle wait; several Dispatch calls before that wait
        /// collapse into one wake, which is enough because Run checks _waitQueue first on every
        /// pass.
        /// </summary>
        AutoResetEvent _dispatchEvent;
	    /// <summary>
	    /// Shared with every worker through CreateWorkerThread; HandleDispatch resets it and waits
	    /// for a worker to set it.
	    /// </summary>
	    ManualResetEvent _dispatchCompleteEvent;
        /// <summary>
        /// Starts signalled because the pool starts with no workers.
        /// </summary>
        ManualResetEvent _poolEmptyEvent;

        #endregion
       
        #region public
		
		protected abstract MyWorkerThread CreateWorkerThread(ManualResetEvent messageReceivedEvent, MyThreadPool pool);

        
        #endregion

        /*region constructors*/
        object threadlock = new object();
        /// <summary>
        /// threadlock guards _pool; tasklock guards the two dispatch queues.
        /// </summary>
        object tasklock = new object();
        /// <summary>
        /// maxThreads comes before minThreads here. No worker starts until Run begins.
        /// </summary>
        public MyThreadPool(	int initialThreads, int maxThreads,int minThreads,
					int maxDormantThreads, int poolMaintPeriod,int dispatchTimeout,
					int maxThreadsDispatchTimeout)
        {

            _activeThreads = 0;
            _initialisedThreads = 0;
            _processingThreads = 0;

            _initialThreads = initialThreads;
            _minThreads = minThreads;
            _maxThreads = maxThreads;
            _maxDormantThreads = maxDormantThreads;

            _pool = new Dictionary<string, MyWorkerThread>();
            _waitQueue = new Queue<WorkItem>();
            _dispatchTaskQueue = new Queue<WorkItem>();
            _dispatchThreadQueue = new Queue<MyWorkerThread>();

            _poolMaintPeriod = poolMaintPeriod;
            _dispatchTimeout = dispatchTimeout;
            _maxThreadsDispatchTimeout = maxThreadsDispatchTimeout;

            _shutdownEvent = new ManualResetEvent(false);
            _dispatchEvent = new AutoResetEvent(false);
            _dispatchCompleteEvent = new ManualResetEvent(false);
            _poolEmptyEvent = new ManualResetEvent(true);
        }

        /*properties*/
        public bool IsShutdown()
        {
            return _isShutdown;
        }

        /*methods*/
        public void InitiateShutdown()
        {
            _shutdownEvent.Set();
        }

        /// <summary>
        /// Signals shutdown and waits on the base Wait with the given timeout. Only when that wait
        /// fails and forceTermination is set are workers disposed directly, followed by a second
        /// Wait with no argument.
        /// </summary>
        public void WaitForShutdownToComplete(int timeoutMillis = -1, bool forceTermination=false)
        {
            InitiateShutdown();

            if(!this.Wait(timeoutMillis))
            {
                if(forceTermination)
                {
                    TerminateWorkerThreads();
                    this.Wait();
                }
            }
        }




        public void Dispose()
        {
            // A pool that still has workers is shut down first with the default arguments, so no
            // forced termination, before the collections are cleared.
            if(_pool.Count > 0)
            {
                this.WaitForShutdownToComplete();
            }
            _pool.Clear();
            _waitQueue.Clear();
            _dispatchTaskQueue.Clear();
            _dispatchThreadQueue.Clear();
        }

        protected void Dispatch(Object data)
        {
            // Null is refused here; close requests are the only items built with null data.
            if(null == data)
            {
                throw new Exception("null is an invalid value for data");
            }
            lock (_waitQueue)
            {
                _waitQueue.Enqueue(new WorkItem{IsClose=false, WorkData=data});
            }
            // Set after the lock is released, so Run, once woken, finds the item already queued.
            _dispatchEvent.Set();
        }

        /*private methods*/
        void StartWorkerThread()
        {
            // The worker is added to _pool before Start, so _poolEmptyEvent is already reset when
            // it begins.
            MyWorkerThread workerThread = this.CreateWorkerThread(
                _dispatchCompleteEvent, this);
            AddThreadToDictionary(workerThread);
            workerThread.Start();
        }
        void HandleDormantThreads()
        {
            //Threads in the waiting queue (dispatch thread queue) that have not been
		    //given a work item to process are dormant. The code below
		    //terminates some of the excess dormant threads
            if(_activeThreads > _minThreads)
            {
                // Example: 10 active, 2 processing and a dormant limit of 5 give 8 dormant, so ((8
                // - 5) / 2) + 1 = 2 close items are posted; trimming is gradual across calls.
                int dormantThreadCount = _activeThreads - _processingThreads;
                if(dormantThreadCount > _maxDormantThreads)
                {
                    int terminate = ( (dormantThreadCount - _maxDormantThreads)/2) + 1;
				    StopWorkerThreads(terminate);
                }
            }
        }
        void StopWorkerThreads(int numThreads)
        {
            for(int i=0; i < numThreads; i++)
            {
                // A close item reaches an idle worker at once through PostTask, or waits in the
                // task queue for the next worker that calls GetTask.
                WorkItem work = new WorkItem();
			    work.IsClose = true;
			    work.WorkData = null;
			    PostTask(work);
            }
        }
        void TerminateWorkerThreads()
        {
            lock(this.threadlock)
            {
                Output.OutputLog("MyThreadPool.TerminateWorkerThreads - Terminating thread");
                // Each pass relies on ThreadStopped removing the key. Taking threadlock again
                // inside RemoveThreadFromDictionary works because Monitor locks are re-entrant on
                // the same thread.
                while(_pool.Count > 0)
                {
                    var  key = _pool.Keys.First();
                    
                    _pool[key].Dispose();

                    ThreadStopped(_pool[key]);
                }
            }
        }
        void AddThreadToDictionary(MyWorkerThread thread)
        {
            lock(this.threadlock)
            {
                // The first worker resets _poolEmptyEvent; a duplicate Key makes Dictionary.Add
                // throw.
                if(_pool.Count == 0)
                {
                    _pool.Add(thread.Key, thread);
                    _poolEmptyEvent.Reset();
                }
                else
                {
                    _pool.Add(thread.Key, thread);
                }
            }
        }
        void RemoveThreadFromDictionary(string key)
        {
            lock (this.threadlock)
            {
                // A key already removed is skipped without touching the event.
                if(!_pool.ContainsKey(key))
                {
                    return;
                }
                _pool.Remove(key);
                if (_pool.Count == 0)
                {
                    _poolEmptyEvent.Set();
                }
            }
        }
        void HandleDispatch(WorkItem task)
        {
            WaitHandle[] handles = {_dispatchCompleteEvent, _shutdownEvent};
			
		    // Reset before posting, so a signal left over from the previous item does not count as
		    // this one's pickup.
		    _dispatchCompleteEvent.Reset();

		    bool dispatchCompleted = false;
		
		    PostTask(task);
		    //if this is the last thread requested but we have
		    //reached maximum number of threads, then we need
		    //to wait for quite a bit longer
		    int waitTimeout = _dispatchTimeout;
		    // Computed once per item. With the defaults this is 100 ms normally, and 100 + 10000
		    // ms when all 10 allowed workers are processing.
		    if(this._processingThreads == _maxThreads)
		    {
			    waitTimeout += _maxThreadsDispatchTimeout;
		    }

		    bool addThreadRequested = false;

		    while(!dispatchCompleted)
		    {
			    int result = WaitHandle.WaitAny(handles, waitTimeout);
				if( 0 == result)
				{
					//the dispatch thread has signaled that it is working on our item
					dispatchCompleted =  true;	
				}
				else if(1 == result)
				{
					//shutdown event
					break;
				}
				else if( WaitHandle.WaitTimeout == result)
				{
					//no thread managed to process our task, so
					//add another thread
                    if (!addThreadRequested && (this._processingThreads == this._activeThreads) && (this._activeThreads < _maxThreads))
						{
							// At most one extra worker per item, and only when every active worker
							// is busy and the maximum is not reached; the loop then keeps waiting
							// for a pickup.
							StartWorkerThread();
							addThreadRequested = true;
						}
				}
				else
				{
					throw new Exception("MyThreadPool.HandleDispatch - WaitHandle.WaitAny:Unknown");
				}
            }
		
		}

        void PostTask(WorkItem task)
        {
            MyWorkerThread thread = null;
		    lock(this.tasklock)
		    {
			    // Hands the item straight to an idle worker if one is waiting, otherwise queues
			    // it; the worker is called outside the lock.
			    if(_dispatchThreadQueue.Count > 0)
			    {
				    thread = _dispatchThreadQueue.Dequeue();
			    }
			    else
			    {
				    _dispatchTaskQueue.Enqueue(task);
			    }
		    }

            if (null != thread)
            {
                if (task.IsClose)
                {
                    thread.Close();
                }
                else
                {
                    thread.SetWorkItem(task.WorkData);
                    thread.Active();
                }
            }
        }

        /// <summary>
        /// Called for a worker looking for work: it takes the oldest pending item, or the worker
        /// waits in the idle queue until PostTask hands it one.
        /// </summary>
        internal void GetTask(MyWorkerThread thread)
        {
            WorkItem task = null;

            lock (this.tasklock)
            {
                if (_dispatchTaskQueue.Count > 0)
                {
                    task = _dispatchTaskQueue.Dequeue();
                }
                else
                {
                    _dispatchThreadQueue.Enqueue(thread);
                }
            }

            if (null != task)
            {
                if (task.IsClose)
                {
                    thread.Close();
                }
                else
                {
                    thread.SetWorkItem(task.WorkData);
                    thread.Active();
                }
            }
        }
        protected override void Run()
        {
            Output.OutputLog("********** MyThreadPool.Run - start *****");
            
            try
            {
                uint lastTicks;
			
                //start the minimal number of threads
                for(int i=0; i < _initialThreads; i++)
                {
				    StartWorkerThread();
                }
			
			    lastTicks = GetTickCount();
			
			    //keep looping until we are shutdown
			    while(true)
			    {
				// Shutdown is checked before fetching and again after the wait, so a signal during
				// the idle wait ends the loop without dispatching.
				if(_shutdownEvent.WaitOne(0))
				{
					_isShutdown = true;
					break;
				}

				WorkItem work = null;
				bool eventSet = false;
				//try to fetch an item.
				if(_waitQueue.Count > 0)
				{
					lock (_waitQueue)
					{
						work = _waitQueue.Dequeue();
					}
				}
				else
				{
					//pick up all the messages in the queue. If the queue
					//is empty, pause for a while until something arrives
					eventSet = _dispatchEvent.WaitOne(_poolMaintPeriod);
				}

				if(_shutdownEvent.WaitOne(0))
				{
					_isShutdown = true;
					break;
				}
				
				// After a dispatch, dormant workers are trimmed at most once per _poolMaintPeriod
				// ms; an idle wait that times out trims them directly.
				if(null != work)
				{ 
					//dispatch request received
					HandleDispatch(work);
			
					//get current tick count so that we can prevent calling
					//HandleDormantThreads too many times in a row
					if(GetTickCount() - lastTicks >=
						_poolMaintPeriod)
					{
						//need to handle worker threads scaling down when usage is low:
						HandleDormantThreads();
						//update last ticaks timestamp
						lastTicks = GetTickCount();
					}
				}
				else if(!eventSet)
				{
					//the wait timed out meaning no thread has
					//picked up the last dispatch request. terminate
					//some of the dormant threads
					HandleDormantThreads();
				}
			}// end of while true

			//exiting, so stop all threads
			StopWorkerThreads(_activeThreads);

			//wait until the thraed has been terminated
			_poolEmptyEvent.WaitOne();
            }
            catch (Exception ex)
            {
                // Any exception, including HandleDispatch's unknown-wait error, is logged and ends
                // Run.
                Output.OutputLog(string.Format("MyThreadPool.Run - Exception:{0}", ex.Message));
            }

            Output.OutputLog("********** MyThreadPool.Run - end *****");
        }

        /// <summary>
        /// Each worker callback updates its counter with Interlocked and then calls the matching
        /// virtual hook, which does nothing by default.
        /// </summary>
        internal void ThreadStarted( MyWorkerThread thread)
        {
            Interlocked.Increment(ref this._activeThreads);
		    Output.OutputLog(string.Format( "**********MyThreadPool.MyWorkerThread 活动工作者线程计数：{0}" ,
			                           _activeThreads));

            OnThreadStarted();
        }

        protected virtual void OnThreadStarted()
        {

        }

        internal void ThreadInitialised(MyWorkerThread thread)
        {
             Interlocked.Increment(ref this._initialisedThreads);

            OnThreadInitialised();
        }

        protected virtual void OnThreadInitialised()
        {

        }

        internal  void ProcessingStarted(MyWorkerThread thread)
        {
            Interlocked.Increment(ref this._processingThreads);

            OnProcessingStarted();
        }

        protected virtual void OnProcessingStarted()
        {

        }

        internal void ReceivedMessage(MyWorkerThread thread)
        {

            OnReceivedMessage();
        }

        protected virtual void OnReceivedMessage()
        {

        }

        internal void ProcessingStopped(MyWorkerThread thread)
        {
             Interlocked.Decrement(ref this._processingThreads);

            OnProcessingStopped();
        }

        protected virtual void OnProcessingStopped()
        {

        }

        /// <summary>
        /// Decrements the active and initialised counts, then removes the worker from _pool;
        /// removing the last one sets _poolEmptyEvent and releases Run's final wait.
        /// </summary>
        internal void ThreadStopped( MyWorkerThread thread)
        {
            Interlocked.Decrement(ref this._activeThreads);
            Interlocked.Decrement(ref this._initialisedThreads);

            Output.OutputLog(string.Format( "**********MyThreadPool.MyWorkerThread 活动工作者线程计数：{0}" ,
			                           _activeThreads));

            RemoveThreadFromDictionary(thread.Key);

			OnThreadStopped();
        }

        protected virtual void OnThreadStopped()
        {

        }
    }
}
