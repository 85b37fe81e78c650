/*
 * A WorkflowExecutor that records ExecutionDone.Sequence as the reason whenever
 * SetExecutionDoneReason is called. Its constructor only passes the StateMachine through to the
 * base.
 */
using ActivitiesExecutor;

namespace StateMachineHandler
{
   public class WorkflowInitializeExecutor : WorkflowExecutor
   {
      #region Construction and Destruction

      public WorkflowInitializeExecutor(StateMachine stateMachine)
         : base(stateMachine)
      {
      }

      #endregion

      #region Overrided Methods

      protected override void SetExecutionDoneReason()
      {
         ExecutionDone = ExecutionDone.Sequence;
      }

      #endregion
   }
}
