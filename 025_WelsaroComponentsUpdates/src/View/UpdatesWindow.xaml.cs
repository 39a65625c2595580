using System;
using System.Windows;
using Welsaro.Components.Updates.ViewModel;

namespace Welsaro.Components.Updates.View
{
    /// <summary>
    /// Interaction logic for UpdatesWindow.xaml: shows the current page of the view model and closes
    /// when the view model asks.
    /// </summary>
    public partial class UpdatesWindow : Window
    {
        private UpdatesWindowViewModel _viewModel;

        public UpdatesWindow( UpdatesWindowViewModel viewModel )
        {
            InitializeComponent( );

            _viewModel = viewModel;
            _viewModel.RequestClose += OnRequestClose;
            DataContext = _viewModel;
        }

        private void OnRequestClose( object sender, EventArgs e )
        {
            // The download threads raise RequestClose, and Close is only valid on the dispatcher thread.
            if ( !Dispatcher.CheckAccess( ) )
            {
                Action<object, EventArgs> action = OnRequestClose;
                Dispatcher.Invoke( action, sender, e );
                return;
            }

            _viewModel.RequestClose -= OnRequestClose;
            Close( );
        }
    }
}
