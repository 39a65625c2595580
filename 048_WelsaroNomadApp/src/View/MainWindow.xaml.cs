/*
 * Builds the main window from its markup and binds it to the given MainViewModel as its data
 * context.
 */
using System.Windows;
using Welsaro.Nomad.App.ViewModel;

namespace Welsaro.Nomad.App.View
{
    public partial class MainWindow : Window
    {
        public MainWindow(MainViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
