/*
 * Event arguments carrying one pairing-mode flag, fixed at construction.
 */
using System;

namespace Welsaro.Components.BTModule
{
    public class PairingEventArgs:EventArgs
    {
        public PairingEventArgs(bool isInPairMode)
        {
            IsInPairMode = isInPairMode;
        }

        public bool IsInPairMode { get; private set; }
    }
}
