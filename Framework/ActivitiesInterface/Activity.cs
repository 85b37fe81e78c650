using System;
using System.Globalization;
using System.Threading;

namespace ActivitiesInterface
{
    /// <summary>
    /// One step of a state machine. The executor resets and runs it on a worker thread and moves
    /// on when it signals done with a purpose; only the first done of a run counts.
    /// </summary>
    public abstract class Activity
    {
        #region Member variables

        [ThreadStatic]
        private static Activity t_workerActivity;
        [ThreadStatic]
        private static int t_workerRun;

        private readonly IActivityContent _content;
        private readonly object _sync = new object();
        private IMessagePurpose _donePurpose;
        private int _run;
        private bool _userInteractionCompleted;
        private bool _resetDone;
        private volatile bool _terminating;

        #endregion Member variables

        #region Constructors

        protected Activity(IActivityContent content, bool waitForUserInput)
        {
            _content = content;
            WaitForUserInput = waitForUserInput;
        }

        #endregion Constructors

        #region Public members

        /// <summary>
        /// The name of the activity as shown to the user.
        /// </summary>
        public abstract string Name { get; }

        #endregion Public members

        #region Protected members

        /// <summary>
        /// True when the activity waits for the user before it decides how it is done.
        /// </summary>
        protected bool WaitForUserInput { get; }

        /// <summary>
        /// True once the run is being terminated; a waiting activity is released and should end
        /// with TerminatedPurpose.
        /// </summary>
        protected bool Terminating => _terminating;

        /// <summary>
        /// Prepares the activity for a run; called on the worker thread before RunActivity.
        /// </summary>
        protected abstract void ResetActivity();

        /// <summary>
        /// The work of the activity; it ends the activity through InvokeDone, here or later from
        /// another thread.
        /// </summary>
        protected abstract void RunActivity();

        /// <summary>
        /// Called when the run is terminated while this activity is active, so it can stop what
        /// it started.
        /// </summary>
        protected virtual void HandleTermination()
        {
        }

        /// <summary>
        /// Blocks until the user has completed the interaction (the GUI sets UserAction on the
        /// content first) or until the run is terminated.
        /// </summary>
        protected void WaitForUserToCompleteInteraction()
        {
            lock (_sync)
            {
                while (!_userInteractionCompleted && !_terminating)
                {
                    Monitor.Wait(_sync);
                }

                _userInteractionCompleted = false;
            }
        }

        /// <summary>
        /// Signals that the activity is done. Only the first call of a run moves the state machine
        /// on; later calls, also those from the worker of an earlier run, are ignored.
        /// </summary>
        protected void InvokeDone(IMessagePurpose purpose)
        {
            lock (_sync)
            {
                if (_donePurpose != null || (t_workerActivity == this && t_workerRun != _run))
                {
                    return;
                }

                _donePurpose = purpose ?? new FailurePurpose();
                Monitor.PulseAll(_sync);
            }
        }

        /// <summary>
        /// Ends the activity after a failure. With user input the user decides: Skip, Retry and
        /// Cancel give their purposes, anything else FailurePurpose; a termination during the wait
        /// gives TerminatedPurpose. Without user input it is FailurePurpose.
        /// </summary>
        protected void FinishAsUnsuccessful()
        {
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();

                if (Terminating)
                {
                    InvokeDone(new TerminatedPurpose());
                    return;
                }

                switch (_content.UserAction)
                {
                    case UserAction.Skip:
                        InvokeDone(new SkipPurpose());
                        return;
                    case UserAction.Retry:
                        InvokeDone(new RetryPurpose());
                        return;
                    case UserAction.Cancel:
                        InvokeDone(new CancelPurpose());
                        return;
                }
            }

            InvokeDone(new FailurePurpose());
        }

        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level)
        {
            InvokeLoggableEvent(message, level, LoggableEventArgs.Type.Normal);
        }

        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level, LoggableEventArgs.Type type)
        {
            LoggableEvent?.Invoke(this, new LoggableEventArgs(message, level, type));
        }

        /// <summary>
        /// Logs a text at debug level.
        /// </summary>
        protected void LogTextToDebugTextEvent(string text)
        {
            InvokeLoggableEvent(text, LoggableEventArgs.Levels.Debug);
        }

        #endregion Protected members

        #region Executor members

        /// <summary>
        /// Raised for every message the activity logs, from the thread that logs it.
        /// </summary>
        internal event EventHandler<LoggableEventArgs> LoggableEvent;

        /// <summary>
        /// Prepares a new run: clears the run state and sets UserAction on the content to None.
        /// </summary>
        internal void Prepare()
        {
            lock (_sync)
            {
                _run++;
                _donePurpose = null;
                _userInteractionCompleted = false;
                _resetDone = false;
                _terminating = false;
            }

            _content.UserAction = UserAction.None;
        }

        /// <summary>
        /// Resets and runs the activity on a worker thread with the given culture and blocks until
        /// the first done of this run; returns its purpose. A FailurePurpose sets
        /// EarlierActivityFailed. An exception of the activity is logged and ends it with
        /// FailurePurpose.
        /// </summary>
        internal IMessagePurpose Execute(CultureInfo culture)
        {
            int run = _run;
            new Thread(() => Work(culture, run)) { IsBackground = true }.Start();

            lock (_sync)
            {
                while (_donePurpose == null)
                {
                    Monitor.Wait(_sync);
                }
            }

            if (_donePurpose is FailurePurpose)
            {
                _content.EarlierActivityFailed = true;
            }

            return _donePurpose;
        }

        /// <summary>
        /// Marks the activity as terminating, releases a wait for the user and lets the activity
        /// stop its work (at once, or right after its reset when that is still running).
        /// </summary>
        internal void Terminate()
        {
            bool handle;
            lock (_sync)
            {
                if (_terminating || _donePurpose != null)
                {
                    return;
                }

                _terminating = true;
                handle = _resetDone;
                Monitor.PulseAll(_sync);
            }

            if (handle)
            {
                HandleTermination();
            }
        }

        /// <summary>
        /// Completes the user interaction the activity waits for, or will wait for next.
        /// </summary>
        internal void CompleteUserInteraction()
        {
            lock (_sync)
            {
                _userInteractionCompleted = true;
                Monitor.PulseAll(_sync);
            }
        }

        private void Work(CultureInfo culture, int run)
        {
            t_workerActivity = this;
            t_workerRun = run;
            if (culture != null)
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            try
            {
                ResetActivity();

                bool handle;
                lock (_sync)
                {
                    _resetDone = true;
                    handle = _terminating;
                }

                if (handle)
                {
                    HandleTermination();
                }

                RunActivity();
            }
            catch (Exception e)
            {
                InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Error, LoggableEventArgs.Type.Error);
                InvokeDone(new FailurePurpose());
            }
        }

        #endregion Executor members
    }
}
