/*
 * A WorkflowExecutor that records ExecutionDone.PreSingleShot as the reason whenever
 * SetExecutionDoneReason is called. Its constructor only passes the StateMachine through to the
 * base.
 */
using ActivitiesExecutor;

namespace StateMachineHandler
{
   public class WorkflowPreSingleShotExecutor : WorkflowExecutor
   {
      #region Construction and Destruction

      public WorkflowPreSingleShotExecutor(StateMachine stateMachine)
         : base(stateMachine)
      {
      }

      #endregion

      #region Overrided Methods

      protected override void SetExecutionDoneReason()
      {
         ExecutionDone = ExecutionDone.PreSingleShot;
      }

      #endregion
   }
}
