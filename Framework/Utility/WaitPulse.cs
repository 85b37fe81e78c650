using System.Threading;

namespace Utility
{
    /// <summary>
    /// Lets one thread wait until another pulses it. A pulse given before Wait is kept, so the
    /// next Wait returns at once; one pulse releases one wait.
    /// </summary>
    public class WaitPulse
    {
        private readonly AutoResetEvent _pulsed = new AutoResetEvent(false);

        /// <summary>
        /// Blocks until the next pulse, or returns at once when a pulse is already pending.
        /// </summary>
        public void Wait()
        {
            _pulsed.WaitOne();
        }

        /// <summary>
        /// Releases the waiting thread, or the next one to wait.
        /// </summary>
        public void Pulse()
        {
            _pulsed.Set();
        }
    }
}
