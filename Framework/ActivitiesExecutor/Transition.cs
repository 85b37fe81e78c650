/*
 * Holds one activity together with the id of the next activity for each of its six outcomes, and
 * lets the executor read or rewrite one outcome by its TransitionType. GetTarget and SetTarget map
 * each enum member to the property of the same name, and StateMachine.ModifyTransition changes a
 * route through SetTarget.
 */
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// An activity and the ids of the activities that follow it, one per outcome. An unset id
    /// means there is no route for that outcome: the run ends there.
    /// </summary>
    public class Transition
    {
        public Transition(Activity activity)
        {
            Activity = activity;
        }

        public Activity Activity { get; }

        public string OnSuccess { get; set; }

        public string OnFailure { get; set; }

        public string OnCancel { get; set; }

        public string OnSkip { get; set; }

        public string OnRetry { get; set; }

        public string OnBatchSuccess { get; set; }

        /// <summary>
        /// Any type that is not one of the first five members falls to the default branch and reads
        /// OnBatchSuccess. That includes OnBatchSuccess itself and any undefined value cast to the
        /// enum.
        /// </summary>
        internal string GetTarget(TransitionType type)
        {
            switch (type)
            {
                case TransitionType.OnSuccess:
                    return OnSuccess;
                case TransitionType.OnFailure:
                    return OnFailure;
                case TransitionType.OnCancel:
                    return OnCancel;
                case TransitionType.OnSkip:
                    return OnSkip;
                case TransitionType.OnRetry:
                    return OnRetry;
                default:
                    return OnBatchSuccess;
            }
        }

        /// <summary>
        /// Writes the same property that GetTarget reads for that type, so a set followed by a get
        /// with one type gives back the same id; passing null removes that route.
        /// </summary>
        internal void SetTarget(TransitionType type, string targetId)
        {
            switch (type)
            {
                case TransitionType.OnSuccess:
                    OnSuccess = targetId;
                    break;
                case TransitionType.OnFailure:
                    OnFailure = targetId;
                    break;
                case TransitionType.OnCancel:
                    OnCancel = targetId;
                    break;
                case TransitionType.OnSkip:
                    OnSkip = targetId;
                    break;
                case TransitionType.OnRetry:
                    OnRetry = targetId;
                    break;
                default:
                    OnBatchSuccess = targetId;
                    break;
            }
        }
    }
}
