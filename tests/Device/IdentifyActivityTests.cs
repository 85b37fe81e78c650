/*
 * Runs the identify activity against the simulated DALI bus, changing its drivers to reach each
 * outcome. It then runs the activities that log the identified device or compare it with the ids
 * kept in UniqueDeviceIds. DEFAULT_ID is the identifier the default simulated driver reports.
 */
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using DaliCommunicationModule;
using DevLayer.Activity;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.Device
{
    /// <summary>
    /// Identifying the connected device in the device database, logging its properties and
    /// comparing it with the devices configured before.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class IdentifyActivityTests : DeviceTestBase
    {
        private const string DEFAULT_ID = "00172A3B4C5D6E01";

        [Fact]
        public void IdentifySetsTheDeviceItsNodeInfoAndFeaturesAndLogPropertiesLogsThem()
        {
            Assert.Equal("Success", Identify());

            Assert.Equal("LED driver 40 W programmable", Storage.ReadDevice.DisplayName);
            // Identification sets the read device and the write device to the same object and keys
            // its features by it.
            Assert.Same(Storage.ReadDevice, Storage.WriteDevice);
            Assert.Equal(DEFAULT_ID, Storage.NodeInfo.GetDisplayableDeviceIdentifier());
            Assert.True(Storage.DeviceFeatures.ContainsKey(Storage.ReadDevice));

            Assert.Equal("Success", Run(new LogDevicePropertiesActivity(Storage, true)));
            Assert.Contains(Log, line => line.Contains(DEFAULT_ID) && line.Contains("100200300400") && line.Contains("2.1"));
        }

        [Theory]
        [InlineData(null, ExitCode.NoDeviceDetected, Step.NoDeviceFound)]
        [InlineData("999999999999", ExitCode.UnknownDevice, Step.UnknownDevice)]
        public void IdentifyWithoutSupportedDeviceFails(string twelveNc, ExitCode exitCode, Step step)
        {
            if (twelveNc == null)
            {
                Dali.Bus.Drivers.Clear();
            }
            else
            {
                Driver.TwelveNc = twelveNc;
            }

            Assert.Equal("Failure", Identify());
            Assert.Equal(exitCode, Storage.LastExitCode);
            Assert.Equal(step, Storage.CurrentStep);
            Assert.Null(Storage.ReadDevice);
            // With no identified device, logging its properties fails as well.
            Assert.Equal("Failure", Run(new LogDevicePropertiesActivity(Storage, true)));
        }

        [Fact]
        public void SeveralDevicesAreAWarningUnlessIgnoredThenTheOneNotConfiguredIsTaken()
        {
            // A second default driver, moved to short address 1 and given its own unique id.
            var second = SimulatedDriver.CreateDefault();
            second.ShortAddress = 1;
            second.UniqueId = new byte[] { 0, 0, 0, 0, 0, 0, 0, 2 };
            Dali.Bus.Drivers.Add(second);

            // Two devices without ignoreWarnings fail with MultipleDevicesDetected.
            Assert.Equal("Failure", Identify());
            Assert.Equal(ExitCode.MultipleDevicesDetected, Storage.LastExitCode);

            // With the first device marked as already configured, identify takes the other one:
            // its unique id bytes show as 0000000000000002, and its node sits at short address 1.
            Storage.UniqueDeviceIds = new List<string> { DEFAULT_ID };
            Assert.Equal("Success", Identify(ignoreWarnings: true));
            Assert.Equal("0000000000000002", Storage.NodeInfo.GetDisplayableDeviceIdentifier());
            Assert.Equal("1", Storage.WriteDevice.Node.Address.ToString());
        }

        [Fact]
        public void IdenticalDeviceComparisonRejectsTheDeviceConfiguredBefore()
        {
            Assert.Equal("Success", Identify());
            Assert.Equal("Success", Run(new IdenticalDeviceComparisonActivity(Storage, false)));
            // A successful comparison stores the device's id.
            Assert.Equal(new[] { DEFAULT_ID }, Storage.UniqueDeviceIds);

            // A second device with the same unique id.
            Dali.Bus.Drivers[0] = SimulatedDriver.CreateDefault();
            Assert.Equal("Success", Identify());
            // The fresh default driver has the same unique id, so the comparison fails and the id
            // is not stored a second time.
            Assert.Equal("Failure", Run(new IdenticalDeviceComparisonActivity(Storage, false)));
            Assert.Equal(ExitCode.IdenticalDevice, Storage.LastExitCode);
            Assert.Equal(Step.IdenticalDeviceFound, Storage.CurrentStep);
            Assert.Single(Storage.UniqueDeviceIds);
        }
    }
}
