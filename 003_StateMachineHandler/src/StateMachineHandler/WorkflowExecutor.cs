/*
 * An Executor bound to a StateMachine. Its SetExecutionDoneReason override is empty, so it records
 * no ExecutionDone reason, and subclasses override it to choose one.
 */
using ActivitiesExecutor;

namespace StateMachineHandler
{
   public class WorkflowExecutor : Executor
   {
      #region Construction and Destruction

      public WorkflowExecutor(StateMachine stateMachine)
         : base(stateMachine)
      {
      }

      #endregion

      #region Overrided Methods

      protected override void SetExecutionDoneReason()
      {
      }

      #endregion
   }
}
