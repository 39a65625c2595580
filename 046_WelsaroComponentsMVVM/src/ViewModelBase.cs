using System;
using Welsaro.Components.MVVM.Classes;

namespace Welsaro.Components.MVVM
{
    /// <summary>
    /// Base of the view models: raises property changes, asks its view to close through
    /// RequestClose and lets derived classes release what they hold in OnDispose.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject, IDisposable
    {
        private string _displayName;

        public event EventHandler RequestClose;

        public virtual string DisplayName
        {
            get { return _displayName; }
            set { SetProperty(ref _displayName, value, "DisplayName"); }
        }

        /// <summary>
        /// Writes the edited values back to the model; pages that edit something override it.
        /// </summary>
        public virtual void ApplyChanges()
        {
        }

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }

        protected void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
