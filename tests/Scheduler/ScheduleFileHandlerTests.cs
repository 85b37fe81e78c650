/*
 * Round-trips schedules through ScheduleFileHandler as XML and .mos files, checks that legacy item
 * lists and older versions are loaded, and that newer versions and paths without an extension are
 * refused. Each test instance works in its own temporary folder, which Dispose deletes. Load
 * receives a dictionary from command id to name, and loaded command items take their CmdName from
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHandler;
using Scheduler;
using Xunit;
using static Tests.Scheduler.SimulatedBus;

namespace Tests.Scheduler
{
    /// <summary>
    /// Saving and loading schedules as XML and as encrypted .mos files.
    /// </summary>
    public class ScheduleFileHandlerTests : IDisposable
    {
        /// <summary>
        /// A new GUID gives every test instance a separate folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly NonStaticFileAccessor _accessor = new NonStaticFileAccessor();
        private readonly ScheduleFileHandler _handler;

        public ScheduleFileHandlerTests()
        {
            Directory.CreateDirectory(_folder);
            _handler = new ScheduleFileHandler(_accessor);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// A new dictionary is built on each access, so no test can alter another's names.
        /// </summary>
        private static Dictionary<int, string> Names => new Dictionary<int, string> { { 257, "DTR0 (data)" } };

        [Theory]
        [InlineData("schedule.xml", ScheduleFileHandler.FileExtension.Xml, true)]
        [InlineData("schedule.mos", ScheduleFileHandler.FileExtension.Mos, false)]
        public void SavedScheduleLoadsBack(string name, ScheduleFileHandler.FileExtension extension, bool plain)
        {
            var path = Path.Combine(_folder, name);
            var schedule = NewSchedule(Cmd(257, "100"), new BeginForItem { MaxCount = 2 },
                Dc(DcItem.DcItemType.Copy, "Luminaire", "Gtin", 6, "1,2", "Identification", "TwelveNc"), new EndForItem());

            _handler.SaveToFile(path, schedule, extension);
            var loaded = _handler.Load(path, true, Names);

            // Only the XML file contains the field name as plain text; the .mos content does not.
            Assert.Equal(plain, File.ReadAllText(path).Contains("Luminaire"));
            // A saved schedule comes back at version 4.
            Assert.Equal(4, loaded.FileVersion);
            var cmd = Assert.IsType<CmdItem>(loaded.Items[0]);
            Assert.Equal(new byte[] { 100 }, cmd.DataArray);
            Assert.Equal("DTR0 (data)", cmd.CmdName);
            Assert.Equal(2, Assert.IsType<BeginForItem>(loaded.Items[1]).MaxCount);
            var dc = Assert.IsType<DcItem>(loaded.Items[2]);
            // The Dc data "1,2" with size 6 is padded with four zeros.
            Assert.Equal(new byte[] { 1, 2, 0, 0, 0, 0 }, dc.DataArray);
            Assert.Equal("RCopy:Gtin:Luminaire:TwelveNc:Identification", dc.ToString());
            Assert.IsType<EndForItem>(loaded.Items[3]);
        }

        [Fact]
        public void LegacyItemListLoadsAsUpgradedSchedule()
        {
            var path = Path.Combine(_folder, "legacy.xml");
            // A bare List<ScheduleItem> without a Schedule around it is written here, yet Load
            // still returns a Schedule.
            _accessor.SaveObjectToXml(path, new List<ScheduleItem> { Cmd(257, "7"), new EndForItem() }, typeof(List<ScheduleItem>));

            var loaded = _handler.Load(path, false, Names);

            Assert.Equal(4, loaded.FileVersion);
            Assert.Equal(new[] { typeof(CmdItem), typeof(EndForItem) }, loaded.Items.Select(i => i.GetType()));
            Assert.Equal("DTR0 (data)", ((CmdItem)loaded.Items[0]).CmdName);
            // The loaded schedule passes item changes on through ScheduleItemChanged, so editing
            // an item's Data raises it.
            var changed = 0;
            loaded.ScheduleItemChanged += (s, e) => changed++;
            ((CmdItem)loaded.Items[0]).Data = "8";
            Assert.NotEqual(0, changed);
        }

        [Theory]
        [InlineData(1, 4)]
        [InlineData(3, 3)]
        [InlineData(5, -1)]
        public void VersionIsUpgradedOrRefused(int version, int expected)
        {
            var path = Path.Combine(_folder, "version.xml");
            _handler.SaveToFile(path, new Schedule { FileVersion = version }, ScheduleFileHandler.FileExtension.Xml);

            if (expected < 0)
            {
                Assert.Throws<InvalidOperationException>(() => _handler.Load(path, false, Names));
            }
            else
            {
                Assert.Equal(expected, _handler.Load(path, false, Names).FileVersion);
            }
        }

        [Fact]
        public void PathWithoutExtensionIsRefused()
        {
            // A path without an extension throws FileFormatException.
            Assert.Throws<FileFormatException>(() => _handler.Load(Path.Combine(_folder, "schedule"), false, Names));
        }
    }
}
