/*
 * A WorkflowExecutor that records ExecutionDone.SingleShot as the reason whenever
 * SetExecutionDoneReason is called. Its constructor only passes the StateMachine through to the
 * base.
 */
using ActivitiesExecutor;

namespace StateMachineHandler
{
   public class WorkflowSingleShotExecutor : WorkflowExecutor
   {
      #region Construction and Destruction

      public WorkflowSingleShotExecutor(StateMachine stateMachine)
         : base(stateMachine)
      {
      }

      #endregion

      #region Overrided Methods

      protected override void SetExecutionDoneReason()
      {
         ExecutionDone = ExecutionDone.SingleShot;
      }

      #endregion
   }
}
