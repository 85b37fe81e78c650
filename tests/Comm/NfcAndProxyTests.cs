/*
 * Exercises NFC data containers, the interface firmware check on connect, node property reads, the
 * DALI factory reset and the device database check. NfcAndProxyTests builds one manager with both
 * DALI and NFC on the simulated devices of a temporary file for each test, selected through the
 * same environment variable as the other device tests, and reaches either protocol's root node
 * through Root. DatabaseHandlerTests builds a throwaway application base folder, runs the check
 * inside a new AppDomain there and reads the answer back through the domain's data slots.
 */
using System;
using System.IO;
using System.Linq;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DaliCommunicationModule;
using DatabaseHandler;
using DevLayer;
using NetworkLayout;
using NfcCommunication;
using Xunit;

namespace Tests.Comm
{
    /// <summary>
    /// The NFC reader, the node properties and DALI reset proxies, over a manager with both
    /// protocols set up on the simulated devices of a temporary SIMULATED_DEVICES file.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class NfcAndProxyTests : IDisposable
    {
        private const int SET_MAX_LEVEL = 42;

        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly CommunicationManager _manager = new CommunicationManager();

        public NfcAndProxyTests()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, _file);
            _manager.InitProtocol(CommType.Dali, DaliCommunicationFactory.CreateDaliCommHandler(), 0);
            // The constructor switches to neither protocol; each test addresses a root node of the
            // protocol it wants or switches to it itself.
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommunicationModule(false));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            File.Delete(_file);
        }

        private NetworkNode Root(CommType commType) => _manager.GetNetworkLayout(commType).Root;

        [Fact]
        public void NfcDataContainerWriteThenReadLandsInTheNfcDriverBesideTheDaliBus()
        {
            var devLayer = new DeviceLayer(_manager);
            var nfcGtin = new byte[] { 0x00, 0x00, 0x12, 0x34, 0x56, 0x20 };
            var daliGtin = new byte[] { 0x00, 0x00, 0x12, 0x34, 0x56, 0x10 };

            // The two protocols keep separate stores: the NFC read below returns the NFC bytes,
            // reversed, even though the DALI write came after the NFC write.
            var nfcWritten = devLayer.MemBankLoader.DataContainerWriteArray(Root(CommType.Nfc), "Luminaire", "Gtin", nfcGtin);
            var daliWritten = devLayer.MemBankLoader.DataContainerWriteArray(Root(CommType.Dali), "Luminaire", "Gtin", daliGtin);
            CommunicationMessage response = null;
            devLayer.MemBankLoader.DataContainerRead(Root(CommType.Nfc), "Luminaire", "Gtin", (s, e) => response = e.CommunicationMessage, null);

            Assert.Equal(Result.OK, nfcWritten);
            Assert.Equal(Result.OK, daliWritten);
            Assert.Equal(Result.OK, response.Result);
            Assert.Equal(nfcGtin.Reverse(), response.Data);
            // The read selects the NFC driver, so SelectedDevice names it rather than the DALI
            // driver.
            Assert.Equal("LED driver 25 W NFC programmable", devLayer.SelectedDevice.DisplayName);
            // The NFC layer lists a single broadcast address instead of short addresses.
            Assert.Equal(new[] { "Broadcast" }, _manager.SwitchToProtocol(CommType.Nfc).DeviceAddresses());
        }

        [Theory]
        [InlineData("Identification", "TwelveNc", 6)]
        [InlineData("Security", "OemWriteProtection", 1)]
        public void NfcWriteThatTheDriverRefusesGivesAnError(string dc, string field, int size)
        {
            var devLayer = new DeviceLayer(_manager);

            // The lengths match the fields, 6 for TwelveNc and 1 for OemWriteProtection, so the
            // driver's refusal shows as ERROR rather than the FAIL_INVALID_ARG a wrong length
            // gives.
            Assert.Equal(Result.ERROR, devLayer.MemBankLoader.DataContainerWriteArray(Root(CommType.Nfc), dc, field, Enumerable.Repeat((byte)1, size).ToArray()));
        }

        [Theory]
        [InlineData("1.9", ConnectionResult.IncorrectFirmware)]
        [InlineData("2.0", ConnectionResult.OK)]
        public void ConnectTellsAnInterfaceFirmwareTooOld(string firmware, ConnectionResult expected)
        {
            var handler = (SimulatedDaliInterface)DaliCommunicationFactory.CreateDaliCommHandler();
            handler.FirmwareVersion = firmware;
            // Registering a DALI handler again replaces the one from the constructor, so Connect
            // checks the firmware set here: 1.9 gives IncorrectFirmware and 2.0 connects.
            _manager.InitProtocol(CommType.Dali, handler);

            Assert.Equal(expected, _manager.SwitchToProtocol(CommType.Dali).Connect());
        }

        [Theory]
        [InlineData(CommType.Dali, "00172A3B4C5D6E01", "100200300400", "2.1", "1.0")]
        [InlineData(CommType.Nfc, "00172A3B4C5D6E02", "100200300500", "1.4", "2.0")]
        public void NodePropertiesProxyReadsTheIdentifiedDevicesInfoIntoItsNode(CommType commType, string identifier,
            string twelveNc, string firmware, string hardware)
        {
            var devLayer = new DeviceLayer(_manager);
            // This read has no callbacks; it only makes the device layer identify the device, so
            // SelectedDevice has a node to read into.
            devLayer.MemBankLoader.DataContainerRead(Root(commType), "Luminaire", "Gtin", null, null);
            var node = devLayer.SelectedDevice.Node;
            var proxy = new NodePropertiesProxy(_manager);
            var raised = 0;
            proxy.NodePropertiesChanged += (s, e) => raised++;

            // The proxy fills node.NodeInfo with identifier, 12NC, firmware and hardware versions
            // and raises NodePropertiesChanged exactly once.
            proxy.ReadNodeProperties(node);

            Assert.Equal(1, raised);
            var info = (NodeInfo)node.NodeInfo;
            Assert.Equal(identifier, info.DeviceIdentifier);
            Assert.Equal(twelveNc, info.GetDisplayableTwelveNumberedCode());
            Assert.Equal(firmware, info.GetDisplayableFirmwareVersion());
            Assert.Equal(hardware, info.GetDisplayableHardwareVersion());
            // Over NFC the info is an NfcNodeInfo, and its raw TwelveNumberedCode written out as
            // hex equals the displayable 12NC.
            if (commType == CommType.Nfc)
            {
                Assert.Equal(twelveNc, Utility.Conversion.ParseByteArrayToHexString(((NfcNodeInfo)info).TwelveNumberedCode));
            }
        }

        [Fact]
        public void NodePropertiesProxyLeavesANodeWithoutDeviceUntouched()
        {
            // A node built by hand at short address 5 has no device behind it, so the proxy
            // neither raises its event nor sets NodeInfo.
            var node = new NetworkNode(CommType.Dali, new NetworkAddress(AddressType.ShortAddress, 5));
            var proxy = new NodePropertiesProxy(_manager);
            var raised = false;
            proxy.NodePropertiesChanged += (s, e) => raised = true;

            proxy.ReadNodeProperties(node);

            Assert.False(raised);
            Assert.Null(node.NodeInfo);
        }

        [Fact]
        public void DaliFactoryResetRestoresTheDriversResetValues()
        {
            // Sets the maximum level to 100 through DTR0; SimulatedDaliBus.Load reads the bus back
            // from the file, which shows the change is kept there.
            _manager.CmdWrite(Root(CommType.Dali), new[] { DaliCommands.DTR0, SET_MAX_LEVEL }, new byte[] { 100 }, null, null);
            Assert.Equal(100, SimulatedDaliBus.Load().Drivers.Single().MaxLevel);
            var proxy = new DaliDiscoverProxy(_manager);
            BooleanResultEventArgs done = null;
            proxy.CompleteResetDone += (s, e) => done = e;

            // The result arrives through CompleteResetDone; afterwards the file shows the driver's
            // maximum level back at 254.
            proxy.CompleteReset();

            Assert.True(done.Success);
            Assert.Equal(254, SimulatedDaliBus.Load().Drivers.Single().MaxLevel);
        }

        [Fact]
        public void DaliFactoryResetWithoutDaliFails()
        {
            // With the services stopped, the reset has no DALI link and reports Success as false.
            _manager.StopServices();
            var proxy = new DaliDiscoverProxy(_manager);
            BooleanResultEventArgs done = null;
            proxy.CompleteResetDone += (s, e) => done = e;

            proxy.CompleteReset();

            Assert.False(done.Success);
        }
    }

    /// <summary>
    /// The device database check, run in an application domain whose base folder holds the
    /// database or not.
    /// </summary>
    public class DatabaseHandlerTests
    {
        [Theory]
        [InlineData(true, null, true)]
        [InlineData(false, null, false)]
        [InlineData(true, "<Devices />", false)]
        public void DatabaseCheckTellsWhetherTheDeviceDatabaseIsThereAndLoads(bool present, string content, bool expected)
        {
            // A fresh folder for each case becomes the new domain's application base; its DevLayer
            // subfolder is where the database file is looked for.
            var baseFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(baseFolder, "DevLayer"));
            // The new domain loads assemblies from its base folder, so both the database handler
            // assembly and this test assembly are copied there.
            foreach (var assembly in new[] { typeof(DatabaseHandlerUtility).Assembly, typeof(DatabaseCheck).Assembly })
            {
                File.Copy(assembly.Location, Path.Combine(baseFolder, Path.GetFileName(assembly.Location)));
            }

            if (present)
            {
                var database = Path.Combine(baseFolder, "DevLayer", "DeviceDatabase.xml");
                // The present cases start from the real database file; when content is given, it
                // replaces the file, and a bare <Devices /> makes the check answer false.
                File.Copy(DeviceDatabase.FilePath, database);
                if (content != null)
                {
                    File.WriteAllText(database, content);
                }
            }

            var domain = AppDomain.CreateDomain("database", null, new AppDomainSetup { ApplicationBase = baseFolder });
            try
            {
                // DoCallBack runs the static DatabaseCheck.Run inside the domain and returns
                // nothing, so the result travels back through SetData and GetData under the RESULT
                // key.
                domain.DoCallBack(DatabaseCheck.Run);
                Assert.Equal(expected, (bool)domain.GetData(DatabaseCheck.RESULT));
            }
            finally
            {
                // The domain is unloaded first so the copied assemblies it loaded are released
                // before the folder is deleted.
                AppDomain.Unload(domain);
                Directory.Delete(baseFolder, true);
            }
        }

        private static class DatabaseCheck
        {
            public const string RESULT = "valid";

            public static void Run()
            {
                AppDomain.CurrentDomain.SetData(RESULT, DatabaseHandlerUtility.ValidateDatabaseConnections());
            }
        }
    }
}
