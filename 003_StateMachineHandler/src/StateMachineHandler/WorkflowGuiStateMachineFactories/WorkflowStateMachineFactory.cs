/*
 * Chooses a concrete state machine factory from the communication type, the place where execution
 * finished, and the device configuration mode, then forwards both calls to that factory. The first
 * branch takes precedence: any non-Standard type with Unlimited mode and an execution value of
 * Devicelayer or the enum's default gets the feature-file factory. Otherwise Standard, Dali and
 * Nfc each select their own factory, and Dali and Nfc split further on Unlimited mode. Any other
 * type throws. The choice is fixed at construction.
 */
using CommLayerInterface;
using ActivitiesExecutor;
using WorkflowActivities.Storage;
using DevLayer.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using Scheduler.Activity;
using System;
using Utility;
using Traceability.Activity;
using StateMachineHandler;
using WorkflowActivities.Workflow;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    public class WorkflowStateMachineFactory
    {

        #region Private Members

        /// <summary>
        /// Assigned exactly once by the constructor; every path assigns it or throws.
        /// </summary>
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;

        #endregion

        #region Construction

        /// <summary>
        /// Example: Dali with Devicelayer and Unlimited gives SelectFeatureFileStateMachineFactory.
        /// Dali with another execution value and Unlimited gives DeviceConfigurationModifier. Dali
        /// in any other mode gives the global WorkflowStateMachineFactory.
        /// </summary>
        public WorkflowStateMachineFactory(CommType commType, ExecutionDone executionDone, DeviceConfigurationMode deviceConfigurationMode)
        {
            // Checked first, so a non-Standard comm type in Normal mode goes here even for Dali
            // or Nfc; the mode-specific branches below only see runs finished elsewhere or
            // non-Normal modes.
            if ((executionDone == ExecutionDone.Devicelayer || executionDone == default(ExecutionDone)) &&
                deviceConfigurationMode == DeviceConfigurationMode.Unlimited &&
                commType != CommType.Standard)
            {
                _currentStateMachineFactory = new SelectFeatureFileStateMachineFactory();
            }
            else if (commType == CommType.Standard)
            {
                // Standard always lands here, whatever the execution value or mode, because the
                // first branch excludes it.
                _currentStateMachineFactory = new WorkflowStateMachineFactory2();
            }
            else if (commType.Equals(CommType.Dali))
            {
                // Unlimited reaches this point only when executionDone is neither Devicelayer nor
                // the default. The global:: prefix is needed because the bare name inside this
                // namespace resolves to this class, which would construct itself recursively.
                if (deviceConfigurationMode == DeviceConfigurationMode.Unlimited)
                    _currentStateMachineFactory = new DeviceConfigurationModifier();
                else
                    _currentStateMachineFactory = new global::WorkflowStateMachineFactory();
            }
            else if (commType.Equals(CommType.Nfc))
            {
                // As with Dali, Unlimited reaches this point only when the first branch's
                // execution condition failed.
                if (deviceConfigurationMode == DeviceConfigurationMode.Unlimited)
                    _currentStateMachineFactory = new ConfigurationStateMachineModifier();
                else
                    _currentStateMachineFactory = new FullWorkflowStateMachineFactory();

            }
            else
            {
                // Reached for any comm type other than Standard, Dali or Nfc once the first
                // branch has not matched.
                throw new ArgumentOutOfRangeException(nameof(commType), Strings.LocalizedText);
            }
        }

        #endregion

        #region Public Members
        
        /// <summary>
        /// Returns whatever the factory chosen in the constructor builds; this class adds no
        /// behaviour of its own.
        /// </summary>
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
        }

        /// <summary>
        /// Delegates to the chosen factory, which may leave the machine unchanged.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }

        #endregion

    }
}
