/*
 * Checks how a Schedule is edited (adding, inserting, removing, moving and clearing items) and how
 * item Data strings become byte arrays. NewSchedule fills a schedule first and only then
 * subscribes to ScheduleChanged, so _changes holds just the events caused by each test's own
 * edits. Layout prints each item's type name with "Item" removed, so an expected order reads as a
 * short string such as "Cmd BeginFor EndFor".
 */
using System.Collections.Generic;
using System.Linq;
using Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    /// <summary>
    /// Editing a schedule and parsing the data of its items.
    /// </summary>
    public class ScheduleEditingTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so this list starts empty in every
        /// test.
        /// </summary>
        private readonly List<SchedulerChangedEventArgs.ChangeAction> _changes = new List<SchedulerChangedEventArgs.ChangeAction>();

        private Schedule NewSchedule(params Schedule.ScheduleItemType[] types)
        {
            // The dictionary maps command id 0 to "OFF"; the test below expects a newly added
            // command to take its name from it.
            var schedule = new Schedule(false, new Dictionary<int, string> { { 0, "OFF" } });
            foreach (var type in types)
            {
                schedule.Add(type);
            }

            // This subscription comes after the Add loop, so items added while building the
            // schedule raise nothing that is recorded.
            schedule.ScheduleChanged += (s, e) => _changes.Add(e.Action);
            return schedule;
        }

        private static string Layout(Schedule schedule) =>
            string.Join(" ", schedule.ScheduleItems.Select(i => i.GetType().Name.Replace("Item", string.Empty)));

        [Fact]
        public void AddAppendsEachTypeAndInsertAfterPlacesIt()
        {
            var schedule = NewSchedule(Schedule.ScheduleItemType.Command, Schedule.ScheduleItemType.MemoryBank,
                Schedule.ScheduleItemType.ForLoop);
            // ForLoop adds a BeginFor and EndFor pair and MemoryBank adds a Dc item, so three
            // types yield four items.
            Assert.Equal("Cmd Dc BeginFor EndFor", Layout(schedule));
            Assert.Equal("OFF", ((CmdItem)schedule.Items[0]).CmdName);

            // Both loop markers land right after index 0, ahead of the existing Dc item.
            schedule.InsertAfter(Schedule.ScheduleItemType.ForLoop, 0);
            // Index 9 is past the six items; the layout and the single recorded change below show
            // that this call adds nothing and raises no event.
            schedule.InsertAfter(Schedule.ScheduleItemType.Command, 9);

            Assert.Equal("Cmd BeginFor EndFor Dc BeginFor EndFor", Layout(schedule));
            Assert.Equal(new[] { SchedulerChangedEventArgs.ChangeAction.item }, _changes.ToArray());
        }

        [Theory]
        [InlineData(0, "BeginFor EndFor Cmd")]
        [InlineData(4, "BeginFor EndFor Cmd")]
        [InlineData(1, "BeginFor Cmd EndFor")]
        [InlineData(2, "BeginFor Cmd EndFor")]
        public void RemovingALoopMarkerRemovesItsPartner(int index, string expected)
        {
            var schedule = new Schedule
            {
                Items = new ScheduleItem[] { new BeginForItem(), new BeginForItem(), new EndForItem(), new CmdItem(), new EndForItem() }
            };

            schedule.Remove(index);

            Assert.Equal(expected, Layout(schedule));
        }

        [Fact]
        public void MovesNeverPutAnEndBeforeItsBegin()
        {
            var schedule = NewSchedule(Schedule.ScheduleItemType.ForLoop, Schedule.ScheduleItemType.Command);

            // Moving BeginFor down or EndFor up would put the end before its begin, so both calls
            // are refused and raise no event.
            schedule.MoveDownTheList(0);
            schedule.MoveUpTheList(1);
            Assert.Equal("BeginFor EndFor Cmd", Layout(schedule));
            Assert.Empty(_changes);

            // Moving Cmd up takes it into the loop, and moving BeginFor down puts it after Cmd.
            // Each accepted move raises one data change.
            schedule.MoveUpTheList(2);
            Assert.Equal("BeginFor Cmd EndFor", Layout(schedule));
            schedule.MoveDownTheList(0);
            Assert.Equal("Cmd BeginFor EndFor", Layout(schedule));
            Assert.Equal(new[] { SchedulerChangedEventArgs.ChangeAction.data, SchedulerChangedEventArgs.ChangeAction.data }, _changes.ToArray());
        }

        [Fact]
        public void ClearAllEmptiesAndAnnouncesOnlyWhenThereWasSomething()
        {
            var schedule = NewSchedule(Schedule.ScheduleItemType.ForLoop, Schedule.ScheduleItemType.MemoryBank);

            schedule.ClearAll();
            // The second call finds the schedule already empty, so only the first call raises an
            // items change.
            schedule.ClearAll();

            Assert.Empty(schedule.ScheduleItems);
            Assert.Equal(new[] { SchedulerChangedEventArgs.ChangeAction.items }, _changes.ToArray());
        }

        [Theory]
        [InlineData("1,2", 4, "01-02-00-00", null)]
        [InlineData("1F, 10", 2, "1F-0A", null)]
        [InlineData("258", 2, "01-02", null)]
        [InlineData("258", 10, "00-00-00-00-00-00-00-00-01-02", null)]
        [InlineData("1,2,3", 2, "00-00", "2 bytes")]
        [InlineData("1,zz", 2, "00-00", "'zz'")]
        [InlineData("65536", 2, "00-00", "65535")]
        [InlineData("0x10", 2, "00-00", "'0x10'")]
        public void DcItemDataParsesByteListOrNumber(string data, int size, string expected, string error)
        {
            var item = new DcItem();
            var errors = new List<string>();
            item.DataParseErrorOccurred += (s, e) => errors.Add(e.ErrorMessage);

            // The size is set before Data because the expected byte count follows it.
            item.DataSize = size;
            item.Data = data;

            Assert.Equal(expected, System.BitConverter.ToString(item.DataArray));
            Assert.Equal(error == null, item.IsValid());
            // The schedule is valid only if every item is, and a default DcItem counts as valid.
            Assert.Equal(error == null, new Schedule { Items = new ScheduleItem[] { new DcItem(), item } }.IsValid);
            if (error == null)
            {
                Assert.Empty(errors);
            }
            else
            {
                Assert.Contains(error, Assert.Single(errors));
            }
        }

        [Theory]
        [InlineData("1, 2, 255", new byte[] { 1, 2, 255 })]
        [InlineData("1,300", new byte[] { 7 })]
        [InlineData("", new byte[0])]
        public void CmdItemDataKeepsThePreviousBytesOnABadPart(string data, byte[] expected)
        {
            var item = new CmdItem { DataArray = new byte[] { 7 } };

            item.Data = data;

            Assert.Equal(expected, item.DataArray);
            Assert.Equal(string.Join(", ", expected), item.Data);
        }
    }
}
