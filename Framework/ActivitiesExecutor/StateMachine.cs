using System.Collections.Generic;
using System.Globalization;

namespace ActivitiesExecutor
{
    /// <summary>
    /// The activities of a flow by id, each with its transitions, the id to start at, the ids
    /// that end the run and the activity that shuts the flow down on termination.
    /// </summary>
    public class StateMachine
    {
        private readonly Dictionary<string, Transition> _transitions = new Dictionary<string, Transition>();

        public string StartActivityId { get; set; }

        /// <summary>
        /// The run ends after one of these activities, whatever its outcome.
        /// </summary>
        public List<string> FinalActivitiesIds { get; set; } = new List<string>();

        /// <summary>
        /// Run when the run is terminated, unless it is the activity being terminated.
        /// </summary>
        public string ShutdownActivityId { get; set; }

        /// <summary>
        /// The culture the activities run with; null leaves them at the process's default
        /// culture.
        /// </summary>
        public CultureInfo CurrentCultureInfo { get; set; }

        /// <summary>
        /// Adds an activity under an id; an id that is already there throws ArgumentException.
        /// </summary>
        public void AddTransition(string activityId, Transition transition)
        {
            _transitions.Add(activityId, transition);
        }

        /// <summary>
        /// Points one outcome of an activity at another id; an unknown activity id is ignored.
        /// </summary>
        public void ModifyTransition(string activityId, TransitionType transitionType, string targetActivityId)
        {
            GetTransition(activityId)?.SetTarget(transitionType, targetActivityId);
        }

        /// <summary>
        /// Removes an activity; an unknown id is ignored. Transitions that point at it end the run.
        /// </summary>
        public void RemoveActivity(string activityId)
        {
            if (activityId != null)
            {
                _transitions.Remove(activityId);
            }
        }

        internal Transition GetTransition(string activityId)
        {
            if (activityId != null && _transitions.TryGetValue(activityId, out Transition transition))
            {
                return transition;
            }

            return null;
        }

        internal IEnumerable<Transition> Transitions => _transitions.Values;
    }
}
