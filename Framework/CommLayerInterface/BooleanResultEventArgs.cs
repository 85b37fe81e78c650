using System;

namespace CommLayerInterface
{
    /// <summary>
    /// Tells whether an operation succeeded.
    /// </summary>
    public class BooleanResultEventArgs : EventArgs
    {
        public BooleanResultEventArgs(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }
}
