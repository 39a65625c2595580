/*
 * Event data holding a pairing-mode flag, set once by the constructor.
 */
using System;

namespace Welsaro.Components.F2M
{
    public class PairingEventArgs : EventArgs
    {
        public PairingEventArgs(bool isInPairMode)
        {
            IsInPairMode = isInPairMode;
        }

        public bool IsInPairMode { get; private set; }
    }
}
