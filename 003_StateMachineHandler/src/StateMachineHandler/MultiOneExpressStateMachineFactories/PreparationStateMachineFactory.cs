/*
 * Builds the preparation workflow: system preparation, then an action choice, then one of two stop
 * states. On the success path control goes from PrepareSystem to ChooseAction to Stop. A failure
 * at either step goes to FailStop, which runs a different stop activity from Stop. Preparation can
 * repeat itself through its retry target, and only Stop is set as the shutdown and final state.
 */
using ActivitiesExecutor;
using WorkflowActivities.Storage;
using ActivitiesInterface;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Generic;
using System.Collections.Generic;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class PreparationStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        #region private constants
        protected const string PREPARE_SYSTEM                   = "PrepareSystem";
        protected const string CHOOSE_ACTION                    = "ChooseAction";
        protected const string FAIL_STOP                        = "FailStop";
        protected const string STOP                             = "Stop";
        #endregion

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();


            #region Activity manager Dto initialization

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            // The retry target is this same key, so preparation is entered again in place; how
            // often that happens is decided by the activity.
            stateMachine.AddTransition(PREPARE_SYSTEM,
                       new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput)
                       {
                           OnSuccess = CHOOSE_ACTION,
                           OnFailure = FAIL_STOP,
                           OnRetry = PREPARE_SYSTEM
                       }));

            // Choosing an action has no retry target, so its outcomes are limited to Stop or
            // FailStop.
            stateMachine.AddTransition(CHOOSE_ACTION,
                              new Transition(new ChooseActionActivity(workflowStorage, waitForUserInput)
                              {
                                  OnSuccess = STOP,
                                  OnFailure = FAIL_STOP,
                              }));

            #endregion

            #region Shutdown Configuration
            stateMachine.ShutdownActivityId = STOP;

            // Only Stop is listed here; FailStop is registered as a state below but appears
            // neither in this list nor as the shutdown id.
            stateMachine.FinalActivitiesIds = new List<string>() { STOP };


            stateMachine.AddTransition(STOP,
                                       new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            // FailStop runs MultiOneBasicStopActivity while Stop runs StopActivity, so a
            // successful run and a failed run end in different activity classes.
            stateMachine.AddTransition(FAIL_STOP,
                                       new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            #endregion

            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {

        }
    }
}
