/*
 * Batches queued items on one background thread: Enqueue adds items, and the worker passes all
 * queued items to ProcessDatas once ProcessCount are waiting or Interval ms have passed since the
 * last batch. Init must run first, since it creates the queue and semaphore and starts the thread.
 * Dispose stops the loop and waits for the worker to exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace Ebook.Infrastructure
{
    public abstract class ProcessDataBase<T> : IDisposable where T:ICacheData
    {
        protected bool _isRun = false;
        /// <summary>
        /// Starts at 1 and is released on every Enqueue and on Dispose; the worker waits on it with
        /// an Interval timeout, so it serves as a wake-up signal, not an exact item count.
        /// </summary>
        protected Semaphore _semaphore;
        protected Queue<T> _dataQueues;
        protected long _lastProcessTime;
        protected EventWaitHandle _disposeController;

        protected abstract string ThreadName { get; }

        protected abstract int Interval { get; }

        protected abstract int ProcessCount { get; }

        protected abstract bool ProcessDatas(IEnumerable<T> t);

        protected virtual void Init()
        {
            _isRun = true;
            _semaphore = new Semaphore(1, int.MaxValue);
            _dataQueues = new Queue<T>();
            _lastProcessTime = Environment.TickCount;

            var th = new Thread(Work);
            th.IsBackground = true;
            th.Name = ThreadName;
            th.Start();
        }

        protected void Enqueue(T t) 
        {
            Thread.Sleep(5);
            lock (_dataQueues) _dataQueues.Enqueue(t);
            _semaphore.Release();
        }

        protected virtual void Work()
        {
            while (_isRun)
            {
                if (_dataQueues.Count > 0)
                {
                    var processData = false;
                    // Example: with ProcessCount 10 and Interval 1000, three items wait until 1000
                    // ms after the last batch, while ten or more go at once.
                    if (_dataQueues.Count < ProcessCount)
                    {
                        if (Environment.TickCount - _lastProcessTime >= Interval)
                        { 
                            processData = true; 
                        }
                    }
                    else 
                    {
                        processData = true; 
                    }
                    
                    if (!processData 
                        || (processData && !CanProcess()))
                    {
                        // The timeout makes the worker recheck the time and CanProcess even
                        // without a new Enqueue.
                        _semaphore.WaitOne(Interval);
                    }
                    else
                    {
                        var toBePorcess = new List<T>();
                        // Count is read once, so items enqueued during the drain wait for the next
                        // batch.
                        var num = _dataQueues.Count;
                        for (var i = 0; i < num; i++)
                        {
                            T t;
                            lock (_dataQueues) t = _dataQueues.Dequeue();
                            if (t != null)
                            {
                                t.DealCount = t.DealCount + 1;
                                toBePorcess.Add(t);
                            }
                        }
                        
                        _lastProcessTime = Environment.TickCount;
                        if (!ProcessDatas(toBePorcess))
                        {
                            // Only items whose CanDeal still holds are put back; the others are
                            // dropped, and each re-Enqueue also sleeps 5 ms.
                            Thread.Sleep(100);
                            foreach (var t in toBePorcess)
                            {
                                if (t.CanDeal)
                                {
                                    Enqueue(t);
                                }
                            }
                        }
                    }
                }
                else
                {
                    _semaphore.WaitOne(Interval);
                }
            }
            if (_disposeController != null)
            {
                _disposeController.Set();
            }
        }

        protected virtual bool CanProcess() { return true; }

        public virtual void Dispose()
        {
            if (_disposeController == null)
            {
                _disposeController = new EventWaitHandle(false, EventResetMode.ManualReset);
                _disposeController.Reset();
            }

            _isRun = false;
            _semaphore.Release();
            // Blocks until Work leaves its loop and sets this event; only then are the semaphore
            // and event released.
            _disposeController.WaitOne();
            _semaphore.Dispose();
            _disposeController = null;
        }
    }
}
