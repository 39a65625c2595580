using System.Windows.Controls;

namespace Welsaro.Components.Updates.View
{
    /// <summary>
    /// Interaction logic for NoUpdatePageView.xaml
    /// </summary>
    public partial class NoUpdatePageView : UserControl
    {
        public NoUpdatePageView( )
        {
            InitializeComponent( );
        }
    }
}
