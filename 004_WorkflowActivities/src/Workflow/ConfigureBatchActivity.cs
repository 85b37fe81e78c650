using ActivitiesInterface;
using System;

namespace WorkflowActivities.Workflow
{
	/// <summary>
	/// Lets the operator configure a batch and maps the operator's answer to the next workflow
	/// step.
	/// </summary>
	public class ConfigureBatchActivity : Activity
	{
		#region Member variables

		private readonly IConfigureBatchActivityContent _configureBatchActivityContent;
		/// <summary>
		/// Set only by code outside this file; once true, later runs finish without asking the
		/// user.
		/// </summary>
		private bool _userInputSkipped;

		#endregion

		#region Construction and finalization

		public ConfigureBatchActivity(IConfigureBatchActivityContent configureBatchActivityContent, bool waitForUserInput) : base(configureBatchActivityContent, waitForUserInput)
		{
			_configureBatchActivityContent = configureBatchActivityContent;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets an English resource text of the activity name. This can be localized and presented in the GUI.
		/// </summary>
		public override string Name { get { return Strings.LocalizedText21495; } }
		
		#endregion


		#region Protected methods
		
		protected override void ResetActivity()
		{
			_configureBatchActivityContent.SetCurrentStep(Enum.GetName(typeof(ConfigureBatchActivityStep), ConfigureBatchActivityStep.EnterBatchSize));

			// Reset user input action flags
			_userInputSkipped = false;
			// Clears the flag so that each new run starts as if the batch size did not come from
			// the project file.
			_configureBatchActivityContent.BatchSizeLoadedFromProjectFile = false;
		}

		/// <summary>
		/// Implements the actual activity
		/// </summary>
		protected override void RunActivity()
		{
			// The flag stays set after this run because the GUI reads it when the workflow comes
			// back to this step.
			if (_userInputSkipped) // N.B. Do not clear, needed for GUI upon returning
			{				
				InvokeDone(new SuccessPurpose());
			}
			else
			{
				if (WaitForUserInput)
				{
					WaitForUserToCompleteInteraction();

					if (Terminating)
					{
						InvokeDone(new TerminatedPurpose());
					}
					else
					{
						// No asks for the step to run again, while any answer other than Cancel or
						// No counts as Yes.
						switch (_configureBatchActivityContent.UserAction)
						{
							case UserAction.Cancel:
								InvokeDone(new CancelPurpose());
								break;
							case UserAction.No:
								InvokeDone(new RetryPurpose());
								break;							
							default: // Yes
								InvokeDone(new SuccessPurpose());
								break;
						}
					}
				}
				else
				{
					// Without user interaction the current configuration is accepted as it stands.
					InvokeDone(new SuccessPurpose());
				}				
			}
		}

		#endregion
	}
}
