/*
 * Shows the connection assistant page in a dialog window whose data context is the given window
 * view model, and closes the window when that page raises RequestClose, even if the event comes
 * from a worker thread.
 */
using System;
using System.Windows;
using MahApps.Metro;
using MahApps.Metro.Controls;
using Welsaro.Components.AudioServer;
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.View;
using Welsaro.Components.ConnectionAssistant.ViewModel;
using Welsaro.Nomad.AutoLevelAssist.ViewModel;

namespace Welsaro.Nomad.AutoLevelAssist.View
{
    public partial class ConnectionAssistantWindow : MetroWindow
    {
        public ConnectionAssistantWindow( ConnectionAssistantWindowViewModel vm )
        {
            DataContext = vm;

            InitializeComponent();
            // Subscribed after InitializeComponent, so the window already exists when a close
            // request can arrive.
            vm.ViewModel.RequestClose += OnRequestClose;
        }

        private void OnRequestClose( object sender, EventArgs e )
        {
            // A close from another thread is re-invoked synchronously on the window's dispatcher,
            // because Close must run on the UI thread.
            if ( !Dispatcher.CheckAccess() )
            {
                Action<object, EventArgs> action = OnRequestClose;
                Dispatcher.Invoke( action, sender, e );
                return;
            }

            Close();
        }
    }
}
