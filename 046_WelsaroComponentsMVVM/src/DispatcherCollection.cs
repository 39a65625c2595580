using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace Welsaro.Components.MVVM
{
    /// <summary>
    /// A collection that worker threads may change: each change runs on the given dispatcher, so
    /// the bound views see it on their own thread. Without a dispatcher changes run on the caller.
    /// </summary>
    public class DispatcherCollection<T> : ObservableCollection<T>
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherCollection(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        protected override void InsertItem(int index, T item)
        {
            Invoke(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            Invoke(() => base.RemoveItem(index));
        }

        protected override void ClearItems()
        {
            Invoke(() => base.ClearItems());
        }

        private void Invoke(Action action)
        {
            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Send is the priority of Invoke(Action), an overload Mono's WindowsBase lacks.
                _dispatcher.Invoke(DispatcherPriority.Send, action);
            }
        }
    }
}
