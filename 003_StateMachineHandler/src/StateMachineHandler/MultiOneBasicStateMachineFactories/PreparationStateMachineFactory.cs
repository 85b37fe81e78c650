/*
 * Builds the short MultiOne Basic preparation workflow as a state machine whose states are keyed
 * by the string ids below. Control starts at PrepareSystem, moves to ChooseAction on success and
 * ends at Stop. A failure in either step routes to FailStop instead. Every activity gets the same
 * workflowStorage instance and waitForUserInput flag, so the two steps and both stop states share
 * one storage object.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using WorkflowActivities;
using WorkflowActivities.Storage;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class PreparationStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string CHOOSE_ACTION = "ChooseAction";
        protected const string FAIL_STOP = "FailStop";
        protected const string STOP = "Stop";

        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            StateMachine stateMachine = new StateMachine();

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            // Both Stop and FailStop are final, so the run ends at whichever of the two stop
            // activities is reached. Only Stop is also named as the shutdown state.
            stateMachine.FinalActivitiesIds = new List<string> { STOP, FAIL_STOP };

            stateMachine.ShutdownActivityId = STOP;

            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHOOSE_ACTION,
                OnFailure = FAIL_STOP,
                OnRetry = PREPARE_SYSTEM
            });

            stateMachine.AddTransition(CHOOSE_ACTION, new Transition(new ChooseActionActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = FAIL_STOP
            });

            stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            stateMachine.AddTransition(FAIL_STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
