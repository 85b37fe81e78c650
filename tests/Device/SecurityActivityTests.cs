/*
 * Runs the security and traceability activities on a device that the constructor identifies before
 * every test, and checks their effects on the simulated driver's write protection, access level
 * and short address. A correct OEM password is always taken from Driver.Password.
 * FailingController makes every session start throw, which drives the traceability error path.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DevLayer.Activity;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using Security.Activity;
using Traceability;
using Traceability.Activity;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.Device
{
    /// <summary>
    /// OEM write protection, access level, short address and traceability of the identified
    /// device.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class SecurityActivityTests : DeviceTestBase
    {
        private class FailingController : ITraceabilityController
        {
            public event EventHandler SessionStarted;

            public void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool forceNewSession)
            {
                throw new InvalidOperationException("server not reachable");
            }
        }

        public SecurityActivityTests()
        {
            // Identify must succeed first, because the activities work on the device it sets in
            // Storage.
            Assert.Equal("Success", Identify());
            Storage.ConvertedFeatureConfigFileData = new List<IFeatureSettings> { new FeatureSettings("Aoc", "1", null) };
        }

        [Theory]
        [InlineData(false, false, "Success", ExitCode.Success)]
        [InlineData(true, true, "Success", ExitCode.Success)]
        [InlineData(true, false, "Failure", ExitCode.OemWriteProtected)]
        public void HandleOwpRequiresThePasswordOfAProtectedDevice(bool writeProtected, bool withPassword, string outcome, ExitCode exitCode)
        {
            Driver.OemWriteProtected = writeProtected;
            Storage.OemWriteProtection = new OemWriteProtection { Password = withPassword ? Driver.Password : null };

            // Only a protected device without the password fails, with OemWriteProtected;
            // DeviceWriteProtected follows the driver in every case.
            Assert.Equal(outcome, Run(new HandleOwpActivity(Storage, false)));
            Assert.Equal(writeProtected, Storage.OemWriteProtection.DeviceWriteProtected);
            Assert.Equal(exitCode, Storage.LastExitCode);
        }

        [Fact]
        public void AccessLevelIsRaisedWithThePasswordAndDroppedAgain()
        {
            Storage.OemWriteProtection = new OemWriteProtection { Password = Driver.Password, DeviceWriteProtected = true };

            // With the right password the driver's access level goes to 1, and the reset brings it
            // back to 0.
            Assert.Equal("Success", Run(new SetAccessLevelActivity(Storage, false)));
            Assert.Equal(1, Driver.AccessLevel);
            Assert.Equal("Success", Run(new ResetAccessLevelActivity(Storage, false)));
            Assert.Equal(0, Driver.AccessLevel);
        }

        [Fact]
        public void WrongPasswordIsDenied()
        {
            Storage.OemWriteProtection = new OemWriteProtection { Password = new byte[] { 1, 2, 3, 4 }, DeviceWriteProtected = true };

            // A wrong password leaves the access level at 0 and stops at AccessLevelError with
            // AccessDenied.
            Assert.Equal("Failure", Run(new SetAccessLevelActivity(Storage, false)));
            Assert.Equal(ExitCode.AccessDenied, Storage.LastExitCode);
            Assert.Equal(Step.AccessLevelError, Storage.CurrentStep);
            Assert.Equal(0, Driver.AccessLevel);
        }

        [Theory]
        [InlineData(false, 0xFF)]
        [InlineData(true, 0)]
        public void ResetShortAddressDeletesItUnlessAllAreCommissioned(bool commissionAll, int shortAddress)
        {
            Storage.WorkflowConfiguration.CommissionAll = commissionAll;

            // Without CommissionAll the short address is deleted, which the driver shows as 0xFF;
            // with it, address 0 stays.
            Assert.Equal("Success", Run(new ResetShortAddressActivity(Storage, false)));
            Assert.Equal(shortAddress, Driver.ShortAddress);
        }

        [Fact]
        public void TraceabilityOpensASessionOrLetsTheUserSkip()
        {
            // With no controller set, the activity succeeds and leaves a
            // NullTraceabilityController in the storage.
            Assert.Equal("Success", Run(new TraceabilityActivity(Storage, true)));
            Assert.IsType<NullTraceabilityController>(Storage.TraceabilityController);

            Storage.TraceabilityController = new FailingController();
            // The failing controller sends the activity to TraceabilityError, where the user's
            // Skip picks the Skip outcome.
            Assert.Equal("Skip", Run(new TraceabilityActivity(Storage, true), Step.TraceabilityError, executor =>
            {
                Storage.UserAction = UserAction.Skip;
                executor.CompleteUserInteraction();
            }));
            Assert.Equal(ExitCode.TraceabilityError, Storage.LastExitCode);
        }
    }
}
