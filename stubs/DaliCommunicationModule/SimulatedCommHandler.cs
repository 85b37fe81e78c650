// Part of the stand-ins for the DALI USB interface and the NFC reader (hardware): one interface
// of its kind on one port, as its driver reports it, with its firmware version; it keeps the
// control commands sent to it.

using System.Collections.Generic;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public abstract class SimulatedCommHandler : ICommHandler
    {
        private readonly string _kind;
        private readonly string _name;
        private readonly string _value;
        private readonly string _port;

        protected SimulatedCommHandler(string kind, string name, string value, string port, string firmwareVersion)
        {
            _kind = kind;
            _name = name;
            _value = value;
            _port = port;
            FirmwareVersion = firmwareVersion;
        }

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// The data of the last control command of each number.
        /// </summary>
        public Dictionary<int, byte[]> ControlValues { get; } = new Dictionary<int, byte[]>();

        /// <summary>
        /// This one interface, with its one port.
        /// </summary>
        public CommunicationSetting Settings => new CommunicationSetting
        {
            Groups = new[]
            {
                new CommunicationSettingGroup
                {
                    Values = new[]
                    {
                        new ItemValue
                        {
                            Name = _kind,
                            Items = new[]
                            {
                                new ItemValue
                                {
                                    Name = _name,
                                    Value = _value,
                                    Items = new[] { new ItemValue { Name = "Port", Items = new[] { new ItemValue { Name = _port, Value = _port } } } }
                                }
                            }
                        }
                    }
                }
            }
        };

        public abstract Result Send(byte[] forwardFrame, out byte[] answer);

        public void SendControlCommand(int command, byte[] data)
        {
            ControlValues[command] = data;
        }
    }
}
