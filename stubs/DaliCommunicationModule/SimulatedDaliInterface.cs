// Stand-in for a DALI USB interface (hardware): it puts each forward frame on the simulated bus
// and reads back the backward frame. Answers of several drivers that differ collide, as on a
// real bus, and give a framing error.

using System.Linq;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public class SimulatedDaliInterface : ICommHandler
    {
        public SimulatedDaliInterface(SimulatedDaliBus bus)
        {
            Bus = bus;
        }

        public SimulatedDaliBus Bus { get; }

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
    }
}
