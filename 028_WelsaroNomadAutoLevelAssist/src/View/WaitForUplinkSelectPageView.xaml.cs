/*
 * Code-behind for a yes/no choice about checking for uplink. When the data context changes, it
 * selects the radio button that matches the view model's CheckForUplink value. After that,
 * checking either button writes true or false back to the same view model.
 */
using System.Windows;
using System.Windows.Controls;
using Welsaro.Nomad.AutoLevelAssist.ViewModel;

namespace Welsaro.Nomad.AutoLevelAssist.View
{
    public partial class WaitForUplinkSelectPageView : UserControl
    {
        /// <summary>
        /// Set only from the data context; stays null when the context is not a
        /// WaitForUplinkSelectPageViewModel.
        /// </summary>
        private WaitForUplinkSelectPageViewModel _viewModel;

        public WaitForUplinkSelectPageView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void noRadioButton_Checked( object sender, RoutedEventArgs e )
        {
            _viewModel.CheckForUplink = false;
        }

        private void yesRadioButton_Checked( object sender, RoutedEventArgs e )
        {
            _viewModel.CheckForUplink = true;
        }

        private void OnDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            _viewModel = DataContext as WaitForUplinkSelectPageViewModel;
            if ( _viewModel == null )
            {
                return;
            }

            // Setting IsChecked raises the matching Checked handler, which writes the same value
            // back to the view model.
            if ( _viewModel.CheckForUplink )
            {
                yesRadioButton.IsChecked = true;
            }
            else
            {
                noRadioButton.IsChecked = true;
            }
        }
    }
}
