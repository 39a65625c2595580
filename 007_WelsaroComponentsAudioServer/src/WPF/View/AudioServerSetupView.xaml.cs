/*
 * WPF user control code-behind whose constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welsaro.Components.AudioServer.WPF.View
{
    /// <summary>
    /// Interaction logic for AudioServerSetupView.xaml
    /// </summary>
    public partial class AudioServerSetupView : UserControl
    {
        public AudioServerSetupView()
        {
            // Builds the markup's element tree; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
