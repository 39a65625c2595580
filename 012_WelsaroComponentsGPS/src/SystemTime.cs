using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Welsaro.Components.Time
{
    public static class SystemTime
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// Sets the PC clock to the given local time; throws when the clock could not be set (the
        /// process lacks the right, or the system has no kernel32).
        /// </summary>
        public static void SetSystemLocalTime(int year, int month, int day, int hour, int minute, int second, int millisecond)
        {
            var time = new SYSTEMTIME
            {
                wYear = (ushort) year, wMonth = (ushort) month, wDay = (ushort) day, wHour = (ushort) hour,
                wMinute = (ushort) minute, wSecond = (ushort) second, wMilliseconds = (ushort) millisecond
            };

            if (!SetLocalTime(ref time))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
