using System.Windows.Controls;

namespace Welsaro.Components.Updates.View
{
    /// <summary>
    /// Interaction logic for ShowUpdatePageView.xaml
    /// </summary>
    public partial class ShowUpdatePageView : UserControl
    {
        public ShowUpdatePageView( )
        {
            InitializeComponent( );
        }
    }
}
