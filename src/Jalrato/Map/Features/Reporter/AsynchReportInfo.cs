/*
 * Runs data collection on a thread pool thread instead of the caller's, and makes the reads
 * overridden here wait for it. Initialize queues the work and returns at once; the worker runs the
 * base initialization and then sets a manual-reset event in a finally block. GetNameValuePairs,
 * GetReportInfos and SelectSingleNameValuePairValue block on that event for up to 20 seconds
 * before delegating to the base class, and FinishedInitializing polls it without blocking. Dispose
 * and Close close the event, and a deserialized instance gets a new event that is already set.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;

using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    [Serializable()]
    public abstract class AsynchReportInfo : ReportInfo, IDisposable
    {
        /// <summary>
        /// A wait handle cannot be serialized. Field initializers do not run on deserialization, so
        /// this field is recreated, already set, once an instance is deserialized.
        /// </summary>
        [NonSerialized()]
        private ManualResetEvent mCollectFinished = new ManualResetEvent(false);

        [OnDeserialized()]
        private void RestoreCollectFinished(StreamingContext context)
        {
            mCollectFinished = new ManualResetEvent(true);
        }

        protected AsynchReportInfo()
        {
            ReporterTraceSource.Instance.Enter();
            ReporterTraceSource.Instance.Exit();
        }

        public bool FinishedInitializing
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                ReporterTraceSource.Instance.Exit();
                // A zero timeout tests the event without blocking; it is true only once the worker
                // has set it.
                return mCollectFinished.WaitOne(0, false);
            }
        }

        protected bool WaitForInitialize()
        {
            ReporterTraceSource.Instance.Enter();

            // The fast path skips the timed wait once collection is done.
            if (FinishedInitializing)
            {
                ReporterTraceSource.Instance.ExitReturn(true);
                return true;
            }

            ReporterTraceSource.Instance.Exit();
            // Blocks for at most 20000 ms, that is 20 seconds; false means collection was still
            // running when the time ran out.
            return mCollectFinished.WaitOne(20000);
        }

        protected override void Initialize(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();

            // The pool callback takes a single state object, so the arguments are wrapped; because
            // they are already an object[], the params constructor takes that array as is instead
            // of nesting it.
            TaskInfo taskInfo = new TaskInfo(initializationArgs);

            // Returns before collection starts, so a derived constructor that calls Initialize
            // finishes while data is still being gathered.
            ThreadPool.QueueUserWorkItem(AsynchInitialize, taskInfo);

            ReporterTraceSource.Instance.Exit();
        }

        private void AsynchInitialize(Object stateInfo)
        {
            try
            {
                ReporterTraceSource.Instance.Enter();

                TaskInfo taskInfo = (TaskInfo)stateInfo;
                // The base initialization runs here on the pool thread, not on the thread that
                // constructed the instance.
                base.Initialize(taskInfo.InitializationArgs);
            }
            finally
            {
                try
                {
                    // Setting in finally releases waiting readers even if the base initialization
                    // throws; if Dispose has already closed the event, Set throws
                    // ObjectDisposedException, which the catch absorbs.
                    mCollectFinished.Set();
                }
                catch
                {
                    // Ignore this exception because we may be shutting down anyway.
                }
                finally
                {
                    ReporterTraceSource.Instance.Exit();
                }
            }
        }

        public override NameValuePairEnumerator GetNameValuePairs()
        {
            ReporterTraceSource.Instance.Enter();

            // The wait result is not checked: after a timeout the base pairs are returned as far
            // as they have been collected.
            WaitForInitialize();

            ReporterTraceSource.Instance.Exit();
            return (base.GetNameValuePairs());
        }

        public override ReportInfoEnumerator GetReportInfos()
        {
            ReporterTraceSource.Instance.Enter();

            WaitForInitialize();

            ReporterTraceSource.Instance.Exit();
            return (base.GetReportInfos());
        }

        public override string SelectSingleNameValuePairValue(string name)
        {
            ReporterTraceSource.Instance.Enter(name);

            WaitForInitialize();
            string returnString = base.SelectSingleNameValuePairValue(name);

            ReporterTraceSource.Instance.ExitReturn(returnString);
            return (returnString);
        }

        #region Destructor / Dispose Pattern

        ~AsynchReportInfo()
        {
            // Called from destructor.
            Dispose(false);
        }


        public void Dispose()
        {
            // Called from user code.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            ReporterTraceSource.Instance.Enter();
            Dispose();
            ReporterTraceSource.Instance.Exit();
        }

        private void Dispose(Boolean disposing)
        {
            ReporterTraceSource.Instance.Enter(disposing);

            // From the finalizer the event is left untouched; only an explicit Dispose or Close
            // closes it.
            lock (this)
            {
                if (disposing)
                {
                    mCollectFinished.Close();
                }
            }

            ReporterTraceSource.Instance.Exit();
        }
        #endregion

        /// <summary>
        /// Carries the initialization arguments to the pool thread as one state object.
        /// </summary>
        private class TaskInfo
        {
            private Object[] mInitializationArgs = null;

            public Object[] InitializationArgs
            {
                get
                {
                    ReporterTraceSource.Instance.Enter();

                    ReporterTraceSource.Instance.ExitReturn(mInitializationArgs);
                    return (mInitializationArgs);
                }
            }

            public TaskInfo(params object[] initializationArgs)
            {
                ReporterTraceSource.Instance.Enter();

                mInitializationArgs = initializationArgs;

                ReporterTraceSource.Instance.Exit();
            }
        }

    }
}
