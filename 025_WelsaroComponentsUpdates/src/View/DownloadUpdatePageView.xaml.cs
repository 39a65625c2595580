/*
 * Code-behind for the download-update page; the constructor only loads the page's XAML content.
 */
using System.Windows.Controls;

namespace Welsaro.Components.Updates.View
{
    /// <summary>
    /// Interaction logic for DownloadUpdatePageView.xaml
    /// </summary>
    public partial class DownloadUpdatePageView : UserControl
    {
        public DownloadUpdatePageView( )
        {
            InitializeComponent( );
        }
    }
}
