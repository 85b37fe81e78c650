/*
 * Runs the link and device presence activities through DeviceTestBase against the simulated DALI
 * bus and NFC reader. A device is removed by clearing the bus's driver list or setting the
 * reader's driver to null, and putting the driver back while an activity waits has the same effect
 * as a device arriving.
 */
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.Device
{
    /// <summary>
    /// Opening and closing the link, and the presence of a device on the bus or reader.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class CommunicationActivityTests : DeviceTestBase
    {
        [Theory]
        [InlineData(CommType.Dali)]
        [InlineData(CommType.Nfc)]
        public void InitializeOpensTheLinkToTheDeviceAndFinalizeClosesIt(CommType commType)
        {
            // Storage.CommunicationType stays DALI in both cases; the NFC activities switch the
            // manager to NFC themselves, as CurrentCommType shows.
            var initialize = commType == CommType.Nfc
                ? new InitializeNfcCommunicationActivity(Storage, false)
                : new InitializeCommunicationActivity(Storage, false);
            Assert.Equal("Success", Run(initialize));
            Assert.True(Storage.DeviceConnected);
            Assert.Equal(commType, Storage.CommunicationManager.CurrentCommType);

            var finalize = commType == CommType.Nfc
                ? new FinalizeNfcCommunicationActivity(Storage, false)
                : new FinalizeCommunicationActivity(Storage, false);
            Assert.Equal("Success", Run(finalize));
            Assert.False(Storage.DeviceConnected);
        }

        [Theory]
        [InlineData(CommType.Dali)]
        [InlineData(CommType.Nfc)]
        public void InitializeWithoutDeviceFails(CommType commType)
        {
            // Both protocols are emptied so that neither can supply a device, whichever activity
            // runs.
            Dali.Bus.Drivers.Clear();
            Nfc.Driver = null;
            var initialize = commType == CommType.Nfc
                ? new InitializeNfcCommunicationActivity(Storage, false)
                : new InitializeCommunicationActivity(Storage, false);

            Assert.Equal("Failure", Run(initialize));
            Assert.Equal(ExitCode.NoDeviceDetected, Storage.LastExitCode);
            Assert.Equal(Step.NoDeviceFound, Storage.CurrentStep);
        }

        [Fact]
        public void CheckIfDevicePresentSucceedsWithDeviceAndOtherwiseLetsTheUserRetry()
        {
            Assert.Equal("Success", Run(new CheckIfDevicePresentActivity(Storage, true)));
            Assert.True(Storage.DeviceConnected);

            Dali.Bus.Drivers.Clear();
            // With no device, the activity sets NoDeviceFound and waits; the user's Retry,
            // released by CompleteUserInteraction, picks the Retry outcome.
            Assert.Equal("Retry", Run(new CheckIfDevicePresentActivity(Storage, true), Step.NoDeviceFound, executor =>
            {
                Storage.UserAction = UserAction.Retry;
                executor.CompleteUserInteraction();
            }));
            Assert.False(Storage.DeviceConnected);
            Assert.Equal(ExitCode.NoDeviceDetected, Storage.LastExitCode);
        }

        [Fact]
        public void WaitForDeviceEndsWhenTheDeviceLiesOnTheReaderAndDoneWhenItLeft()
        {
            Storage.CommunicationType = CommType.Nfc;
            var driver = Nfc.Driver;
            Nfc.Driver = null;

            // The activity waits at WaitForDevice until the driver is back on the reader, with no
            // CompleteUserInteraction call; the second run ends in the same way once the driver is
            // gone again.
            Assert.Equal("Success", Run(new WaitForDeviceActivity(Storage, true), Step.WaitForDevice, executor => Nfc.Driver = driver));
            Assert.True(Storage.DeviceConnected);

            Assert.Equal("Success", Run(new DoneAndWaitForDeviceLeaveActivity(Storage, true), Step.WaitForDeviceLeave, executor => Nfc.Driver = null));
            Assert.False(Storage.DeviceConnected);
        }

        [Fact]
        public void WaitForDeviceEndsWhenTheUserCancels()
        {
            Storage.CommunicationType = CommType.Nfc;
            Nfc.Driver = null;

            // Setting UserAction to Cancel alone ends the wait, again without
            // CompleteUserInteraction.
            Assert.Equal("Cancel", Run(new WaitForDeviceActivity(Storage, true), Step.WaitForDevice, executor => Storage.UserAction = UserAction.Cancel));
        }
    }
}
