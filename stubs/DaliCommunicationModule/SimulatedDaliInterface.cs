// Stand-in for a DALI USB interface (hardware): it puts each forward frame on the simulated bus
// and reads back the backward frame. Answers of several drivers that differ collide, as on a
// real bus, and give a framing error. It tells its type, port and firmware as the USB driver
// reports them, and keeps the control commands sent to it.

using System.Linq;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public class SimulatedDaliInterface : SimulatedCommHandler
    {
        public const string NAME = "Simulated DALI USB interface";
        public const string TYPE = "FT230X";
        public const string PORT = "COM3";

        public SimulatedDaliInterface(SimulatedDaliBus bus)
            : base("Interface", NAME, TYPE, PORT, "2.3")
        {
            Bus = bus;
        }

        public SimulatedDaliBus Bus { get; }

        public override Result Send(byte[] forwardFrame, out byte[] answer)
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
    }
}
