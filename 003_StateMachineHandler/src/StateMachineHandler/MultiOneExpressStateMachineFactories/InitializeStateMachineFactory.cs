/*
 * Builds a three-state workflow that selects a default printer, validates it, and then ends in a
 * stop state. Each call creates a new StateMachine whose activities all share the given storage
 * object and waitForUserInput flag. Control starts at selection and can loop back from validation
 * to selection through the retry path. Every other success or failure leads to the stop state,
 * which is also the shutdown state.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using System.Collections.Generic;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.MultiOneBasic;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class InitializeStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        #region private constants

        /// <summary>
        /// These strings are both the keys passed to AddTransition and the OnSuccess, OnFailure and
        /// OnRetry targets, so each state is linked by name.
        /// </summary>
        private const string SELECT_DEFAULT_PRINTER   = "SelectDefaultPrinter";
        private const string VALIDATE_DIRECT_PRINTER  = "ValidateDirectPrinter";
        private const string STOP                     = "Stop";

        #endregion

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            #region Activity manager Dto initialization

            stateMachine.StartActivityId = SELECT_DEFAULT_PRINTER;

            stateMachine.AddTransition(SELECT_DEFAULT_PRINTER,
                                       new Transition(new SelectDefaultPrinterActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = VALIDATE_DIRECT_PRINTER,
                                           OnFailure = STOP
                                       }));
            #region Manual printer setup
            // A retry sends control back to selection, so a run can go select, validate, retry,
            // select, validate, success, stop.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER,
                                       new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = STOP,
                                           OnFailure = STOP,
                                           OnRetry = SELECT_DEFAULT_PRINTER
                                       }));
            #endregion

            // The stop key is both the shutdown state and the only final state, and its own
            // transition below sets no outgoing targets.
            stateMachine.ShutdownActivityId = STOP;

            stateMachine.AddTransition(STOP,
                                       new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            stateMachine.FinalActivitiesIds = new List<string>() { STOP };

            #endregion

            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {

        }
    }
}
