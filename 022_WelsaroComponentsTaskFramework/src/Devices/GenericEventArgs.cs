/*
 * Read-only event data wrapping one typed value; RemoteDevice raises its reading events with it.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;

    public class GenericEventArgs<T> : EventArgs
    {
        public GenericEventArgs(T argValue)
        {
            ArgValue = argValue;
        }

        public T ArgValue
        {
            get;
            private set;
        }
    }
}
