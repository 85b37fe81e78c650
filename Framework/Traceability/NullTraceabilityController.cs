using System;
using DeviceLayerInterface;

namespace Traceability
{
    /// <summary>
    /// A controller that records nothing: every session opens at once.
    /// </summary>
    public class NullTraceabilityController : ITraceabilityController
    {
        public event EventHandler SessionStarted;

        public void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool forceNewSession)
        {
            SessionStarted?.Invoke(this, EventArgs.Empty);
        }
    }
}
