// Stand-in for a DALI USB interface (hardware): it puts each forward frame on the simulated bus
// and reads back the backward frame. Answers of several drivers that differ collide, as on a
// real bus, and give a framing error. It tells its type, port and firmware as the USB driver
// reports them, and keeps the control commands sent to it.

using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public class SimulatedDaliInterface : ICommHandler
    {
        public const string NAME = "Simulated DALI USB interface";
        public const string TYPE = "FT230X";
        public const string PORT = "COM3";

        public SimulatedDaliInterface(SimulatedDaliBus bus)
        {
            Bus = bus;
        }

        public SimulatedDaliBus Bus { get; }

        public string FirmwareVersion { get; set; } = "2.3";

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
                            Name = "Interface",
                            Items = new[]
                            {
                                new ItemValue
                                {
                                    Name = NAME,
                                    Value = TYPE,
                                    Items = new[] { new ItemValue { Name = "Port", Items = new[] { new ItemValue { Name = PORT, Value = PORT } } } }
                                }
                            }
                        }
                    }
                }
            }
        };

        public Result Send(byte[] forwardFrame, out byte[] answer)
        {
            var answers = Bus.Deliver(forwardFrame);
            answer = null;
            if (answers.Count == 0)
            {
                return Result.OK;
            }

            if (answers.Distinct().Count() > 1)
            {
                return Result.ERROR;
            }

            answer = new[] { answers[0] };
            return Result.OK;
        }

        public void SendControlCommand(int command, byte[] data)
        {
            ControlValues[command] = data;
        }
    }
}
