/*
 * Platform-invoke declarations for kernel32's LoadLibrary, GetProcAddress and FreeLibrary: load a
 * native DLL at run time, resolve an exported function by name, then release the module handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    public static class NativeMethods
    {

        [DllImport("kernel32")]
        public static extern IntPtr LoadLibrary(string librayName);

        [DllImport("kernel32")]
        public static extern IntPtr GetProcAddress(IntPtr hwnd, string procedureName);

        [DllImport("kernel32")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}
