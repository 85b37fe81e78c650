/*
 * Drives the communication manager and the device layer against a simulated DALI bus whose state
 * is kept in a temporary file named by an environment variable. The constructor points the
 * variable at this test's own file before the DALI handler is created, and Dispose clears the
 * variable and deletes the file. Raw command writes report through an id callback and then a
 * response callback, while the device layer's data container reads and writes go through
 * MemBankLoader and return a Result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using DevLayer;
using NetworkLayout;
using Xunit;

namespace Tests.Comm
{
    /// <summary>
    /// The communication manager and the device layer over the simulated DALI interface, whose bus
    /// lives in a temporary SIMULATED_DEVICES file. Tests that set that variable share a collection.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class CommTests : IDisposable
    {
        private const int SET_MAX_LEVEL = 42;
        private const int QUERY_ACTUAL_LEVEL = 160;
        private const int QUERY_MAX_LEVEL = 161;

        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly CommunicationManager _manager = new CommunicationManager();
        private readonly NetworkNode _root;

        public CommTests()
        {
            // Set before the handler is created so the simulated interface uses this test's file;
            // the variable is process-wide, so tests that set it share one collection and do not
            // run in parallel.
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, _file);
            _manager.InitProtocol(CommType.Dali, DaliCommunicationFactory.CreateDaliCommHandler(), 0);
            _manager.SwitchToProtocol(CommType.Dali);
            _root = _manager.GetNetworkLayout(CommType.Dali).Root;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            File.Delete(_file);
        }

        [Fact]
        public void CommandChangesStateAndQueryAnswersFromIt()
        {
            // DTR0 first receives the data byte 100, then SET_MAX_LEVEL takes it from there, so
            // the driver's maximum level becomes 100.
            _manager.CmdWrite(_root, new[] { DaliCommands.DTR0, SET_MAX_LEVEL }, new byte[] { 100 }, null, null);

            var events = new List<string>();
            CommunicationMessage response = null;
            // Two queries in one write give one answer byte each, in command order: maximum level
            // 100, then actual level 100.
            _manager.CmdWrite(_root, new[] { QUERY_MAX_LEVEL, QUERY_ACTUAL_LEVEL }, new byte[0],
                msg => { events.Add("response " + msg.TransactionId); response = msg; },
                id => events.Add("id " + id));

            // The id callback comes before the response callback, and both have run by the time
            // CmdWrite returns.
            Assert.Equal(new[] { "id " + response.TransactionId, "response " + response.TransactionId }, events);
            Assert.Equal(Result.CommunicationFinished, response.Result);
            Assert.Equal(QUERY_MAX_LEVEL, response.Cmd[0]);
            Assert.Equal(new byte[] { 100, 100 }, response.Data);
            // The default bus holds one device, at short address 0.
            Assert.Equal(new[] { "0" }, _manager.GetCurrentCommunicationLayer.DeviceAddresses());
        }

        [Theory]
        [InlineData(5, QUERY_ACTUAL_LEVEL, Result.CommunicationTimeOut)]
        [InlineData(0, 999, Result.FAIL_INVALID_ARG)]
        public void CommandThatCannotBeAnsweredGivesItsResult(int shortAddress, int cmdId, Result expected)
        {
            // No device answers at short address 5, so the first case times out; the second sends
            // the unknown command number 999 and gets FAIL_INVALID_ARG. Neither response carries
            // data.
            var node = new NetworkNode(_root) { Address = NetworkAddressFactory.Create(_root.Type, AddressType.ShortAddress, shortAddress.ToString()) };
            CommunicationMessage response = null;

            _manager.CmdWrite(node, new[] { cmdId }, new byte[0], msg => response = msg, null);

            Assert.Equal(expected, response.Result);
            Assert.Empty(response.Data);
        }

        [Fact]
        public void DataContainerWriteThenReadLandsInMemoryBankAndPersists()
        {
            var devLayer = new DeviceLayer(_manager);
            var gtin = new byte[] { 0x00, 0x00, 0x12, 0x34, 0x56, 0x10 };

            // The bytes come back reversed on read, as the comparison with gtin.Reverse() shows,
            // and the read also selects the device whose display name is checked.
            var written = devLayer.MemBankLoader.DataContainerWriteArray(_root, "Luminaire", "Gtin", gtin);

            var events = new List<string>();
            CommunicationMessage response = null;
            devLayer.MemBankLoader.DataContainerRead(_root, "Luminaire", "Gtin",
                (sender, args) => { events.Add("data"); response = args.CommunicationMessage; },
                (sender, args) => events.Add("id"));

            Assert.Equal(Result.OK, written);
            Assert.Equal(new[] { "id", "data" }, events);
            Assert.Equal(Result.OK, response.Result);
            Assert.Equal(gtin.Reverse(), response.Data);
            Assert.Equal("LED driver 40 W programmable", devLayer.SelectedDevice.DisplayName);
        }

        [Theory]
        [InlineData("Nothing", "Gtin", 6, Result.FAIL_INVALID_ARG)]
        [InlineData("Luminaire", "Nothing", 6, Result.FAIL_INVALID_ARG)]
        [InlineData("Luminaire", "Gtin", 2, Result.FAIL_INVALID_ARG)]
        [InlineData("Identification", "TwelveNc", 6, Result.ERROR)]
        public void DataContainerThatCannotBeWrittenGivesAnErrorResult(string dc, string field, int size, Result expected)
        {
            var devLayer = new DeviceLayer(_manager);

            // An unknown container or field, or a length of 2 for the 6-byte Gtin, gives
            // FAIL_INVALID_ARG; TwelveNc has the right length, but the write is refused and gives
            // ERROR instead.
            Assert.Equal(expected, devLayer.MemBankLoader.DataContainerWriteArray(_root, dc, field, new byte[size]));
        }

        [Theory]
        [InlineData("Nothing", "Gtin")]
        [InlineData("Luminaire", "Nothing")]
        public void UnknownDataContainerReadGivesAnErrorResult(string dc, string field)
        {
            var devLayer = new DeviceLayer(_manager);
            CommunicationMessage response = null;

            // A read of an unknown container or field still calls back, with FAIL_INVALID_ARG and
            // no data.
            devLayer.MemBankLoader.DataContainerRead(_root, dc, field, (sender, args) => response = args.CommunicationMessage, null);

            Assert.Equal(Result.FAIL_INVALID_ARG, response.Result);
            Assert.Empty(response.Data);
        }
    }
}
