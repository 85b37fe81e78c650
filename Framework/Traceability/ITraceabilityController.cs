using System;
using DeviceLayerInterface;

namespace Traceability
{
    /// <summary>
    /// Records what is written to a device in a traceability session.
    /// </summary>
    public interface ITraceabilityController
    {
        /// <summary>
        /// Raised once a session started by StartSession is open.
        /// </summary>
        event EventHandler SessionStarted;

        /// <summary>
        /// Opens a session for the device; SessionStarted tells when it is open.
        /// </summary>
        void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool forceNewSession);
    }
}
