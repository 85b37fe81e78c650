/*
 * Abstract base for one schedule step, holding the timing and addressing values shared by every
 * step kind. These values are stored as XML attributes, and it has a hook that subclasses can
 * override for validation.
 */
using System;
using System.Xml.Serialization;
using NetworkLayout;

namespace Scheduler
{
    /// <summary>
    /// Registers the derived step types so that XmlSerializer can read and write them wherever a
    /// ScheduleItem is declared.
    /// </summary>
    [XmlInclude(typeof(CmdItem))]
    [XmlInclude(typeof(BeginForItem))]
    [XmlInclude(typeof(EndForItem))]
    [XmlInclude(typeof(DcItem))]
    public abstract class ScheduleItem
    {
        /// <summary>
        /// Defaults: IP addressing, zero timeout and an empty address rather than null.
        /// </summary>
        protected ScheduleItem()
        {
            AddressType = AddressType.IpAddress;
            TimeOut = 0;
            Address = string.Empty;
        }

        public event EventHandler PropertyChanged;

        [XmlAttribute(AttributeName = "UseStartTime")]
        public bool UseStartTime { get; set; }

        [XmlAttribute(AttributeName = "StartTime")]
        public DateTime StartTime { get; set; }

        [XmlAttribute(AttributeName = "TimeOut")]
        public int TimeOut { get; set; }

        [XmlAttribute(AttributeName = "Address")]
        public string Address { get; set; }

        [XmlAttribute(AttributeName = "AddressType")]
        public AddressType AddressType { get; set; }

        /// <summary>
        /// Not serialized, so it is empty again after a save and reload.
        /// </summary>
        [XmlIgnore]
        public string Response { get; set; }

        /// <summary>
        /// Accepts every item unless a subclass overrides this.
        /// </summary>
        public virtual bool IsValid() => true;

        /// <summary>
        /// Forwards the caller's sender and args unchanged. With no subscribers, nothing happens.
        /// </summary>
        public void InvokePropertyChanged(object sender, EventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
