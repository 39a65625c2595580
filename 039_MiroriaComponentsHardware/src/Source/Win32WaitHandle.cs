/*
 * Wraps an existing native Win32 handle as a WaitHandle without owning it, so disposing never
 * closes the handle.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Threading;

namespace Miroria.Components.Hardware.Source
{
    using HANDLE = IntPtr;

    internal class Win32WaitHandle : WaitHandle
    {
        public Win32WaitHandle(HANDLE handle)
        {
            SafeWaitHandle = new SafeWaitHandle(handle, ownsHandle: false);
        }
    }
}
