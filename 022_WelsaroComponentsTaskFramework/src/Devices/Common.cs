/*
 * Shares one static answer delay; it reads as TimeSpan.Zero until assigned.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;

    public static class Common
    {
        public static TimeSpan WaitBeforeAnswer { get; set; }
    }
}
