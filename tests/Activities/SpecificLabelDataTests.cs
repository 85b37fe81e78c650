/*
 * Tests the activity that asks for the two custom label values and the project file check that
 * would copy them. Each test runs one activity through DeviceTestBase.Run and reads back the
 * outcome it reached and the values left in the shared WorkflowStorage.
 */
using ActivitiesInterface;
using FeaturesHandler.FileHandler;
using Tests.Device;
using WorkflowActivities;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using Xunit;

namespace Tests.Activities
{
    /// <summary>
    /// The two custom label values: entered by the user, or copied from a project file with its
    /// order settings.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class SpecificLabelDataTests : DeviceTestBase
    {
        [Fact]
        public void TheUserIsAskedAgainOnceAValueIsEmpty()
        {
            var activity = new AddSpecificLabelDataActivity(Storage, true);
            Storage.SpecificLabelDataValue1 = "Order 7";
            Storage.SpecificLabelDataValue2 = "Line 2";
            Assert.Equal("Success", Run(activity));

            // Emptying the second value makes the next run of the same activity ask the user
            // again.
            Storage.SpecificLabelDataValue2 = string.Empty;
            // Resetting the step means the wait in Run ends only once this run sets
            // AddSpecificLabelData itself, not on a step left over from the first run.
            Storage.SetCurrentStep("None");

            Assert.Equal("Cancel", Run(activity, Step.AddSpecificLabelData, executor =>
            {
                Storage.UserAction = UserAction.Cancel;
                executor.CompleteUserInteraction();
            }));
        }

        [Theory]
        [InlineData(false, "Batch", "Label printing is not enabled in the project file.")]
        [InlineData(true, "Zigbee", "Zigbee")]
        public void AProjectFileThatCannotServeFailsAndCopiesNothing(bool labelDataEnabled, string protocol, string logged)
        {
            Storage.ConfigurationType = DeviceConfigurationType.FactoryLight;
            Storage.LabelDataEnabled = labelDataEnabled;
            Storage.BatchSize = 1;
            Storage.ProjectFile = new ProjectFile
            {
                OrderSettings = new OrderSettings { Quantity = 5, CustomField1 = "Order 7", Protocol = protocol }
            };

            Assert.Equal("Failure", Run(new ProjectFileValidationActivity(Storage, false)));

            Assert.Contains(Log, message => message.Contains(logged));
            // BatchSize is unsigned here; it stays at 1 instead of taking the order Quantity of 5,
            // and CustomField1 is not copied into the first label value.
            Assert.Equal(1u, Storage.BatchSize);
            Assert.Null(Storage.SpecificLabelDataValue1);
        }
    }
}
