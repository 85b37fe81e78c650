using System;
using System.Linq;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Runs a state machine: from the start activity it follows, after each activity, the
    /// transition that belongs to the purpose the activity was done with, until a final activity
    /// is done or there is no activity to go to (an unset or unknown id). A terminated run goes on
    /// with the shutdown activity and then ends. At the end the executor records why the run ended.
    /// </summary>
    public abstract class Executor
    {
        #region Member variables

        private readonly StateMachine _stateMachine;
        private readonly object _sync = new object();
        private Activity _currentActivity;
        private bool _terminateRequested;
        private bool _shuttingDown;

        #endregion Member variables

        #region Constructors

        protected Executor(StateMachine stateMachine)
        {
            _stateMachine = stateMachine;
        }

        #endregion Constructors

        #region Public members

        /// <summary>
        /// Why the last run ended; None until a subclass records a reason.
        /// </summary>
        public ExecutionDone ExecutionDone { get; protected set; }

        /// <summary>
        /// Raised for every message an activity of the state machine logs during a run.
        /// </summary>
        public event EventHandler<LoggableEventArgs> LoggableEvent;

        /// <summary>
        /// Runs the state machine and returns when the run has ended. Each activity runs on a
        /// worker thread of its own.
        /// </summary>
        public void Execute()
        {
            var activities = _stateMachine.Transitions.Select(t => t.Activity).Distinct().ToList();
            activities.ForEach(a => a.LoggableEvent += Activity_LoggableEvent);

            lock (_sync)
            {
                _terminateRequested = false;
                _shuttingDown = false;
            }

            try
            {
                string activityId = _stateMachine.StartActivityId;

                while (true)
                {
                    Transition transition;
                    lock (_sync)
                    {
                        if (_terminateRequested && !_shuttingDown)
                        {
                            _shuttingDown = true;
                            activityId = _stateMachine.ShutdownActivityId;
                        }

                        transition = _stateMachine.GetTransition(activityId);
                    }

                    if (transition == null)
                    {
                        break;
                    }

                    transition.Activity.Prepare();
                    lock (_sync)
                    {
                        if (_terminateRequested && !_shuttingDown)
                        {
                            continue;
                        }

                        _currentActivity = transition.Activity;
                    }

                    IMessagePurpose purpose = transition.Activity.Execute(_stateMachine.CurrentCultureInfo);

                    lock (_sync)
                    {
                        _currentActivity = null;

                        if (_shuttingDown)
                        {
                            break;
                        }

                        if (_terminateRequested || purpose is TerminatedPurpose)
                        {
                            // The shutdown activity follows, unless it is the one that was terminated.
                            _shuttingDown = true;
                            if (activityId == _stateMachine.ShutdownActivityId)
                            {
                                break;
                            }

                            activityId = _stateMachine.ShutdownActivityId;
                            continue;
                        }
                    }

                    if (_stateMachine.FinalActivitiesIds != null && _stateMachine.FinalActivitiesIds.Contains(activityId))
                    {
                        break;
                    }

                    TransitionType? transitionType = GetTransitionType(purpose);
                    activityId = transitionType.HasValue ? transition.GetTarget(transitionType.Value) : null;
                }
            }
            finally
            {
                lock (_sync)
                {
                    _currentActivity = null;
                }

                activities.ForEach(a => a.LoggableEvent -= Activity_LoggableEvent);
            }

            SetExecutionDoneReason();
        }

        /// <summary>
        /// Terminates the run: the running activity is told to terminate (a wait for the user is
        /// released) and, once it is done, the shutdown activity runs and the run ends.
        /// </summary>
        public void Terminate()
        {
            Activity activity;
            lock (_sync)
            {
                if (_terminateRequested || _shuttingDown)
                {
                    return;
                }

                _terminateRequested = true;
                activity = _currentActivity;
            }

            activity?.Terminate();
        }

        /// <summary>
        /// Completes the user interaction of the running activity; the GUI sets UserAction on the
        /// content before calling it.
        /// </summary>
        public void CompleteUserInteraction()
        {
            Activity activity;
            lock (_sync)
            {
                activity = _currentActivity;
            }

            activity?.CompleteUserInteraction();
        }

        #endregion Public members

        #region Protected members

        /// <summary>
        /// Records in ExecutionDone why the run ended; called once at the end of every run.
        /// </summary>
        protected abstract void SetExecutionDoneReason();

        #endregion Protected members

        #region Private members

        private static TransitionType? GetTransitionType(IMessagePurpose purpose)
        {
            switch (purpose)
            {
                case SuccessPurpose _:
                    return TransitionType.OnSuccess;
                case FailurePurpose _:
                    return TransitionType.OnFailure;
                case CancelPurpose _:
                    return TransitionType.OnCancel;
                case SkipPurpose _:
                    return TransitionType.OnSkip;
                case RetryPurpose _:
                    return TransitionType.OnRetry;
                case BatchSuccessPurpose _:
                    return TransitionType.OnBatchSuccess;
                default:
                    return null;
            }
        }

        private void Activity_LoggableEvent(object sender, LoggableEventArgs e)
        {
            LoggableEvent?.Invoke(sender, e);
        }

        #endregion Private members
    }
}
