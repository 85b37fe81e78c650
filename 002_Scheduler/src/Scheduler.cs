/*
 * Defines three schedule entries that are read and written as XML attributes: a loop start with an
 * iteration limit, a loop end, and a command with an id and a byte payload. Setters call
 * InvokePropertyChanged so observers see edits, and MaxCount calls it only when the value actually
 * differs. The command payload goes to and from XML through Data as comma-separated decimal bytes.
 * The name, group and raw array are excluded from XML.
 */
using System;
using System.Xml.Serialization;

namespace Scheduler
{
    public class BeginForItem : ScheduleItem
    {
        private int _maxCount;
        [XmlAttribute(AttributeName = "MaxCount")]
        public int MaxCount
        {
            get => _maxCount;
            set
            {
                if (_maxCount != value)
                {
                    _maxCount = value;
                    InvokePropertyChanged(this, new EventArgs());
                }
            }
        }
        public int CurrCount { get; set; }
        public override string ToString()
        {
            // A zero MaxCount, which the field holds until it is set, yields the error text. Any
            // other value, including a negative one, is shown as the range.
            if (MaxCount != 0)
            {
                return "Range of iterations = " + MaxCount;
            }
            return "ERROR IN  Range of iterations";
        }
    }
    public class EndForItem : ScheduleItem
    {
        public override string ToString()
        {
            return "End For";
        }
    }
    public class CmdItem : ScheduleItem
    {
        private int _cmdId;
        [XmlIgnore]
        public string CmdName
        {
            get => _cmdName;
            set
            {
                _cmdName = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "CMD")]
        public int CmdId
        {
            get => _cmdId;
            set
            {
                _cmdId = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlIgnore]
        public string CmdGroup { get; set; } = string.Empty;

        [XmlIgnore]
        public byte[] DataArray
        {
            get => _data;
            set
            {
                _data = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "Data")]
        public string Data
        {
            get
            {
                System.Text.StringBuilder result = new System.Text.StringBuilder(string.Empty);

                // Each byte is written in decimal, with ", " between bytes, so {1, 20, 255}
                // becomes "1, 20, 255".
                for (int i = 0; i < DataArray.Length; i++)
                {
                    byte v = DataArray[i];
                    if (i != 0)
                    {
                        result.Append(", ");
                    }
                    result.Append(v);
                }

                return result.ToString();
            }

            set
            {
                // An empty text is an empty payload, as the getter writes one.
                string[] parts = value.Length == 0 ? new string[0] : value.Split(',');

                byte[] newArray = new byte[parts.Length];
                bool haseErrors = false;

                for (int i = 0; i < newArray.Length; i++)
                {
                    byte tmp;
                    // byte.TryParse accepts the leading space left by the ", " separator, so text
                    // written by the getter loads back; a part outside 0–255, or an empty part
                    // such as from "1,,2", fails.
                    if (byte.TryParse(parts[i], out tmp))
                    {
                        newArray[i] = tmp;
                    }
                    else
                    {
                        haseErrors = true;
                    }
                }

                // If even one part fails to parse, the old payload is kept whole. For example,
                // "1,300" leaves DataArray unchanged, yet listeners are still notified below.
                if (!haseErrors)
                {
                    DataArray = newArray;
                }

                InvokePropertyChanged(this, new EventArgs());
            }
        }

        private string _cmdName = string.Empty;
        /// <summary>
        /// A new command starts with a single zero byte, so its Data reads "0" and ToString shows
        /// "; data 0" when no name is set.
        /// </summary>
        private byte[] _data = new byte[1];

        public override string ToString()
        {
            return string.Format("{0}; data {1}", CmdName, Data);
        }
    }
}
