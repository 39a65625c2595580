/*
 * Hosts the wizard view model as the window's data context and closes the window when the view
 * model raises RequestClose.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;
using Welsaro.Nomad.AutoLevelAssist.ViewModel;

namespace Welsaro.Nomad.AutoLevelAssist.View
{
    /// <summary>
    ///     Interaction logic for WizardWindow.xaml
    /// </summary>
    public partial class WizardWindow : MetroWindow
    {
        private WizardViewModel _viewModel = null;

        public WizardWindow( WizardViewModel viewModel )
        {
            InitializeComponent();

            _viewModel = viewModel;
            // The handler is attached before the data context is set, so a close request raised
            // during binding is still handled.
            _viewModel.RequestClose += OnRequestClose;
            DataContext = _viewModel;
        }
        private void OnRequestClose( object sender, EventArgs e )
        {
            // Closes through the dispatcher when the request comes from a thread other than the UI
            // thread.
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
