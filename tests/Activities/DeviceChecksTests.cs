/*
 * Runs the device-check activities one at a time through the base Run, on a storage that Identify
 * fills, then checks the outcome name, the storage fields each activity sets and the lines it
 * logged. The class joins the SIMULATED_DEVICES collection because its tests share the simulated
 * devices file; xUnit does not run tests of one collection in parallel.
 */
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using NetworkLayout;
using WorkflowActivities.Generic;
using WorkflowActivities.Workflow;
using Xunit;

namespace Tests.Activities
{
    /// <summary>
    /// Reading the device properties of a simulated driver, the unique-id check and the batch guard.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class DeviceChecksTests : ActivityTestBase
    {
        /// <summary>
        /// The identifier the simulated DALI driver is expected to report; both the displayed
        /// identifier and the log line are checked against it.
        /// </summary>
        private const string DALI_DRIVER_ID = "00172A3B4C5D6E01";

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DevicePropertiesAreReadFromTheDriverOnlyWhenALaterStepNeedsThem(bool needed)
        {
            // Passing false skips ReadNodeProperties, so any node info present afterwards can only
            // have come from the activity under test.
            Identify(CommType.Dali, false);
            // CheckUniqueId stands for a later step that needs the properties. When it is off, the
            // activity is expected to succeed without reading the driver, which leaves both the
            // storage's NodeInfo and the node's NodeInfo null.
            Storage.CheckUniqueId = needed;

            Assert.Equal("OnSuccess", Run(new GetDevicePropertiesActivity(Storage, false)));

            if (needed)
            {
                Assert.Equal(DALI_DRIVER_ID, Storage.NodeInfo.GetDisplayableDeviceIdentifier());
                Assert.Equal("100200300400", Storage.NodeInfo.GetDisplayableTwelveNumberedCode());
                Assert.Contains(Log, line => line.Contains("'LED driver 40 W programmable': identifier " + DALI_DRIVER_ID));
            }
            else
            {
                Assert.Null(Storage.NodeInfo);
                Assert.Null(Storage.ReadDevice.Node.NodeInfo);
            }
        }

        [Theory]
        [InlineData(true, true, "OnFailure")]
        [InlineData(true, false, "OnSuccess")]
        [InlineData(false, true, "OnSuccess")]
        public void UniqueIdCheckStopsADeviceConfiguredBefore(bool checkUniqueId, bool configuredBefore, string expected)
        {
            Identify(CommType.Dali);
            Storage.CheckUniqueId = checkUniqueId;
            if (configuredBefore)
            {
                // Adding the device's own identifier makes it look configured before. Only the row
                // (true, true) expects OnFailure; if either flag is false, the check passes.
                Storage.UniqueDeviceIds.Add(((NodeInfo)Storage.NodeInfo).DeviceIdentifier);
            }

            Assert.Equal(expected, Run(new UniqueIdCheckActivity(Storage, false)));

            var failed = expected == "OnFailure";
            Assert.Equal(failed ? ExitCode.GenericError : ExitCode.Success, Storage.LastExitCode);
            Assert.Equal(failed ? "UniqueIdCheckFailure" : "UniqueIdCheck", Storage.StepAndGuiMessage.Item1);
            Assert.Equal(failed ? "The device has already been configured." : null, Storage.StepAndGuiMessage.Item2);
        }

        [Theory]
        [InlineData(3u, 3u, "OnBatchSuccess")]
        [InlineData(2u, 3u, "OnSuccess")]
        public void BatchGuardTellsACompleteBatch(uint progress, uint size, string expected)
        {
            // Progress equal to size, as in 3 of 3, is a complete batch and takes OnBatchSuccess;
            // 2 of 3 takes plain OnSuccess. No device is identified before this guard runs.
            Storage.BatchProgress = progress;
            Storage.BatchSize = size;

            Assert.Equal(expected, Run(new BatchCompleteGuardActivity(Storage, false)));

            // The guard is expected to log a line ending in progress and size, for example ": 2 of
            // 3".
            Assert.Contains(Log, line => line.EndsWith($": {progress} of {size}"));
        }
    }
}
