/*
 * Runs QueuedThreadTask objects under one of three threading models: inline on the caller, on one
 * dedicated worker thread that drains a FIFO queue, or on the thread pool. In the Thread model,
 * AddTask enqueues under a lock on this instance. ThreadProc polls every SleepMsec, peeks at the
 * head, executes it while holding that same lock, raises TaskExecuted, then dequeues it. Tasks
 * added between BeginContainerThreadTask and EndContainerThreadTask are gathered into one
 * container task, which is queued as a single item. CreateAndStartThread must run before queued
 * tasks can execute.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Windows.Forms;

namespace WordReport
{
    public class QueuedThreadClass
    {
        public event ProgressCallBack TaskExecuted;

        /// <summary>
        /// Non-null only between BeginContainerThreadTask and EndContainerThreadTask in the Thread
        /// model; while it is set, AddTask routes tasks here instead of the queue.
        /// </summary>
        private ContainerThreadTask m_containerThreadTask = null;

        /// <summary>
        /// Capacity 50 is only an initial size; the queue grows as needed.
        /// </summary>
        private Queue m_queue = new Queue(50);
        private Thread m_thread = null;
        /// <summary>
        /// The worker reads this under the lock at the top of each loop; once it is true, the
        /// worker exits and discards whatever is still queued.
        /// </summary>
        private bool m_abortFlag = false;
        /// <summary>
        /// Shared poll interval for the worker and WaitForIdle; at 100, a task added just after a
        /// check waits up to about 100 ms before it starts.
        /// </summary>
        private int m_sleepMsec = 100;
        private ThreadModels m_threadModel;
        private string m_name = "Unknown";
        /// <summary>
        /// Unknown leaves the thread's default apartment unchanged.
        /// </summary>
        private ApartmentState m_apartmentState = ApartmentState.Unknown;


        internal bool AbortFlag
        {
            get { return m_abortFlag; }
            set { m_abortFlag = value; }
        }
        public int SleepMsec
        {
            get { return m_sleepMsec; }
            set { m_sleepMsec = value; }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public ApartmentState ApartmentState
        {
            get { return m_apartmentState; }
            set { m_apartmentState = value; }
        }

        public QueuedThreadClass(ThreadModels threadModel, ProgressCallBack taskExecuted)
        {
            m_threadModel = threadModel;
            TaskExecuted = taskExecuted;
        }

        public void CreateAndStartThread()
        {
            if (m_threadModel != ThreadModels.Thread)
                return;

            // A second call while a thread is held only shows a message box.
            if (m_thread != null)
            {
                MessageBox.Show("this.m_thread != null", "QueuedThreadClass.CreateAndStartThread()");
                return;
            }
            m_thread = new Thread( new ThreadStart(ThreadProc));
            // SetApartmentState has to be called before Start.
            if (m_apartmentState != ApartmentState.Unknown)
                m_thread.SetApartmentState(m_apartmentState);
            m_thread.Start();
        }

        public void AbortThread(WaitForIdleEnum waitForIdle)
        {
            if (m_thread == null) return;

            // WaitForIdle queues an AbortThreadTask behind the pending tasks; otherwise the flag
            // is set and the worker stops at its next loop check. Join waits at most 100,000 ms,
            // and m_thread is cleared whether or not the worker ended.
            if (m_thread.IsAlive)
            {
                if (waitForIdle == WaitForIdleEnum.WaitForIdle)
                {
                    AbortThreadTask abortThread = new AbortThreadTask(this);
                    AddTask(abortThread);
                }
                else
                {
                    lock (this)
                    {
                        m_abortFlag = true;
                    }
                }

                m_thread.Join(100000);
            }
            m_thread = null;
        }

        public void PurgeTaskQueue()
        {
            lock (this)
            {
                m_queue.Clear();
            }
        }
        public void AddTask(QueuedThreadTask threadTask)
        {
            switch (m_threadModel)
            {
                // Unlisted models silently drop the task.
                default:
                    return;
                case ThreadModels.NoThread:
                    threadTask.Execute();
                    return;
                case ThreadModels.Thread:
                    if (m_containerThreadTask != null)
                    {
                        m_containerThreadTask.AddThreadTask(threadTask);
                        return;
                    }
                    lock (this)
                    {
                        m_queue.Enqueue(threadTask);
                    }
                    break;
                case ThreadModels.ThreadPool:
                    // Pool tasks run unordered, are never counted by WaitForIdle and never raise
                    // TaskExecuted.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadPoolProc), threadTask);
                    break;
            }
        }

        public void BeginContainerThreadTask()
        {
            switch (m_threadModel)
            {
                case ThreadModels.NoThread:
                    break;
                case ThreadModels.Thread:
                    m_containerThreadTask = new ContainerThreadTask();
                    break;
                case ThreadModels.ThreadPool:
                    break;
            }
        }

        public void EndContainerThreadTask()
        {
            switch (m_threadModel)
            {
                case ThreadModels.NoThread:
                    break;
                case ThreadModels.Thread:
                    lock (this)
                    {
                        // The whole container is queued as one item, so its tasks run together on
                        // the worker.
                        m_queue.Enqueue(m_containerThreadTask);
                    }
                    m_containerThreadTask = null;
                    break;
                case ThreadModels.ThreadPool:
                    break;
            }
        }

        /// <summary>
        /// The head stays queued until it finishes, so an empty queue means the last task has
        /// completed. If no worker is draining a non-empty queue, this loops forever.
        /// </summary>
        public void WaitForIdle()
        {
            bool queueEmpty = false;
            do
            {
                Thread.Sleep(m_sleepMsec);
                lock (this)
                {
                    if (m_queue.Count == 0)
                        queueEmpty = true;
                }
            } while (queueEmpty == false);
        }

        private void ThreadProc()
        {
            while (true)
            {
                lock (this)
                {
                    if (m_abortFlag)
                        break;
                }
                Thread.Sleep(m_sleepMsec);

                bool queueEmpty = false;
                lock (this)
                {
                    if (m_queue.Count == 0)
                        queueEmpty = true;
                }
                if (queueEmpty == false)
                {
                    object obj;
                    lock (this)
                    {
                        // Peek rather than Dequeue keeps the running task visible to WaitForIdle.
                        obj = m_queue.Peek();
                    }
                    QueuedThreadTask task = (QueuedThreadTask)obj;
                    // Executing under the lock makes AddTask, PurgeTaskQueue and WaitForIdle on
                    // other threads block until the task and callback return.
                    lock (this)
                    {
                        task.Execute();
                        if( TaskExecuted != null)
                            TaskExecuted();
                    }
                    lock (this)
                    {
                        // Dequeues only if the head is still the executed task, in case a purge
                        // ran between the two locks.
                        if (m_queue.Count > 0 && m_queue.Peek() == obj)
                            m_queue.Dequeue();
                    }
                }
            }
            lock (this)
            {
                m_queue.Clear();
            }
        }

        public static void ThreadPoolProc(object stateInfo)
        {
            QueuedThreadTask task = (QueuedThreadTask)stateInfo;
            task.Execute();
        }

    }
}
