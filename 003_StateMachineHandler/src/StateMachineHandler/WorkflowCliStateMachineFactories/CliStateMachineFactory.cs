/*
 * Chooses one concrete state machine factory from the WorkflowStorage at construction time and
 * forwards both calls to it. IdentifyOnly takes precedence over the communication type and selects
 * the device identification flow. For Dali, a scheduler file location selects the scheduler flow;
 * otherwise the Dali CLI flow is used. Nfc selects the Nfc CLI flow, and any other type throws.
 * The choice is fixed for the object's lifetime, so later changes to the storage do not switch
 * flows.
 */
using CommLayerInterface;
using WorkflowActivities.Storage;
using System;
using System.ComponentModel;
using ActivitiesExecutor;
using StateMachineHandler;
using WorkflowActivities;


namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    public class CliStateMachineFactory
    {

        #region Private Members

        /// <summary>
        /// Every constructor path either assigns this field once or throws, so it is never null
        /// after construction.
        /// </summary>
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;

        #endregion

        #region Construction

        public CliStateMachineFactory(WorkflowStorage workflowStorage)
        {
            // Checked first, so an Nfc or Dali storage with IdentifyOnly true still gets
            // DeviceStateMachineFactory.
            if (workflowStorage.IdentifyOnly)
            {
                _currentStateMachineFactory = new DeviceStateMachineFactory();
                return;
            }
            else if (workflowStorage.CommunicationType == CommType.Dali)
            {
                // Null and empty both mean there is no schedule file. A whitespace-only path is
                // not empty, so it still selects SchedulerStateMachineFactory.
                if (String.IsNullOrEmpty(workflowStorage.SchedulerFileLocation))
                {
                    _currentStateMachineFactory = new DaliCliStateMachineFactory();
                    return;
                }
                _currentStateMachineFactory = new SchedulerStateMachineFactory();
                return;
            }
            else if (workflowStorage.CommunicationType == CommType.Nfc)
            {
                _currentStateMachineFactory = new NfcCliStateMachineFactory();
                return;
            }
            // Reached for any communication type other than Dali or Nfc when IdentifyOnly is
            // false; the invalid value is reported as its integer form.
            throw new InvalidEnumArgumentException(Strings.LocalizedText,
                    (int)workflowStorage.CommunicationType,
                                typeof(CommType));
        }

        #endregion

        #region Public Members

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // The storage passed here can differ from the one used to choose the factory in the
            // constructor.
            return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
        }

        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            // Meant to follow GetStateMachine on the machine it returned, since the wrapped
            // factory edits that graph.
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }

        #endregion

    }
}
