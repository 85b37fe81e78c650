/*
 * Edits a workflow state machine to match the stored configuration settings, after the base
 * factory has made its own changes. Extra edits happen only in the Advanced configuration mode.
 * With the VCA81 type, one activity is dropped and three success transitions are redirected. With
 * the General type, fifteen activities are dropped and the remaining steps are rewired into a new
 * chain. Any other mode or type leaves the machine as the base call left it.
 */
using ActivitiesExecutor;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;

internal class DeviceConfigurationModifier : WorkflowStateMachineFactory
{
   #region Overrided Methods

   /// <summary>
   /// Returns a fixed StringTable entry, which is the same for every configuration mode and type.
   /// </summary>
   protected override string CancelTarget
   {
      get
      {
         return StringTable.kq(9626);
      }
   }

   public override void ModifyStateMachine(
      ActivitiesExecutor.StateMachine stateMachine, WorkflowActivities.Storage.WorkflowStorage workflowStorage, bool waitForUserInput)
   {
      // Runs first, so the mode-specific edits below are applied after the base factory's changes.
      base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
      switch (workflowStorage.ConfigurationMode)
      {
         case DeviceConfigurationMode.Advanced:
         {
            switch (workflowStorage.ConfigurationType)
            {
               case DeviceConfigurationType.VCA81:
               {
                  stateMachine.RemoveActivity(StringTable.kq(9639));
                  // For VCA81, the 9557 step still succeeds into 9563, which is kept here but
                  // removed in the General branch.
                  stateMachine.ModifyTransition(StringTable.kq(9557), TransitionType.OnSuccess, StringTable.kq(9563));
                  stateMachine.ModifyTransition(StringTable.kq(9640), TransitionType.OnSuccess, StringTable.kq(9662));
                  stateMachine.ModifyTransition(StringTable.kq(9478), TransitionType.OnSuccess, StringTable.kq(9503));
                  return;
               }
               case DeviceConfigurationType.General:
               {
                  stateMachine.RemoveActivity(StringTable.kq(9639));
                  stateMachine.RemoveActivity(StringTable.kq(9563));
                  stateMachine.RemoveActivity(StringTable.kq(10138));
                  stateMachine.RemoveActivity(StringTable.kq(9372));
                  stateMachine.RemoveActivity(StringTable.kq(9397));
                  stateMachine.RemoveActivity(StringTable.kq(9508));
                  stateMachine.RemoveActivity(StringTable.kq(9533));
                  stateMachine.RemoveActivity(StringTable.kq(9457));
                  stateMachine.RemoveActivity(StringTable.kq(9346));
                  stateMachine.RemoveActivity(StringTable.kq(10232));
                  stateMachine.RemoveActivity(StringTable.kq(10120));
                  stateMachine.RemoveActivity(StringTable.kq(10187));
                  stateMachine.RemoveActivity(StringTable.kq(10222));
                  stateMachine.RemoveActivity(StringTable.kq(9420));
                  stateMachine.RemoveActivity(StringTable.kq(9448));
                  // The General branch removes the 9563 step, so 9557 now succeeds into 9280
                  // instead.
                  stateMachine.ModifyTransition(StringTable.kq(9557), TransitionType.OnSuccess, StringTable.kq(9280));
                  stateMachine.ModifyTransition(StringTable.kq(9640), TransitionType.OnSuccess, StringTable.kq(9662));
                  // This step gets all five outcomes rewired: OnSuccess, OnFailure, OnSkip,
                  // OnCancel and OnRetry, with OnRetry looping back to itself.
                  stateMachine.ModifyTransition(StringTable.kq(9330), TransitionType.OnSuccess, StringTable.kq(9251));
                  stateMachine.ModifyTransition(StringTable.kq(9330), TransitionType.OnFailure, StringTable.kq(9305));
                  stateMachine.ModifyTransition(StringTable.kq(9330), TransitionType.OnSkip, StringTable.kq(9273));
                  stateMachine.ModifyTransition(StringTable.kq(9330), TransitionType.OnCancel, StringTable.kq(9503));
                  stateMachine.ModifyTransition(StringTable.kq(9330), TransitionType.OnRetry, StringTable.kq(9330));
                  // Trace of a retry from 9251: OnRetry goes to 9218, whose success leads to 9330,
                  // whose success leads back to 9251, so a retry of 9251 reruns 9330 first.
                  stateMachine.ModifyTransition(StringTable.kq(9218), TransitionType.OnSuccess, StringTable.kq(9330));
                  stateMachine.ModifyTransition(StringTable.kq(9251), TransitionType.OnSuccess, StringTable.kq(9301));
                  // Failures of 9330, 9251 and 9301 all end at the same 9305 step.
                  stateMachine.ModifyTransition(StringTable.kq(9251), TransitionType.OnFailure, StringTable.kq(9305));
                  stateMachine.ModifyTransition(StringTable.kq(9251), TransitionType.OnRetry, StringTable.kq(9218));
                  stateMachine.ModifyTransition(StringTable.kq(9301), TransitionType.OnSuccess, StringTable.kq(9478));
                  stateMachine.ModifyTransition(StringTable.kq(9301), TransitionType.OnFailure, StringTable.kq(9305));
                  // Unlike 9251, which retries through 9218, the 9301 step retries itself
                  // directly.
                  stateMachine.ModifyTransition(StringTable.kq(9301), TransitionType.OnRetry, StringTable.kq(9301));
                  // This is the same 9478-to-9503 success link that the VCA81 branch sets.
                  stateMachine.ModifyTransition(StringTable.kq(9478), TransitionType.OnSuccess, StringTable.kq(9503));
                  return;
               }
            }
            // Reached in Advanced mode for any type other than VCA81 or General, which gets no
            // edits beyond the base.
            break;
         }
      }
   }

   #endregion
}
