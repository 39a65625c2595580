/*
 * Defines a packed binary record, a small header followed by a fixed payload, laid out to be
 * marshalled byte for byte to and from unmanaged memory.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

using Welsaro.Components.Time;


namespace Welsaro.Components.GPS
{
    /// <summary>
    /// Pack = 1 removes padding, so the header takes exactly 12 bytes (1+1+2+2+2+4) and the whole
    /// record 524.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct SharedGPSData
    {
        [MarshalAs(UnmanagedType.U1)]
        public byte mPacketType;

        [MarshalAs(UnmanagedType.U1)]
        public byte mReserved1;

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 mReserved2;

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 mPacketID;

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 mReserved3;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 mDataSize;

        /// <summary>
        /// The payload always marshals as 512 bytes, whatever mDataSize holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] mData;
    }

}
