/*
 * Code-behind for the checking-for-update page; the constructor only loads the page's XAML
 * content.
 */
using System.Windows.Controls;

namespace Welsaro.Components.Updates.View
{
    /// <summary>
    /// Interaction logic for CheckingForUpdatePageView.xaml
    /// </summary>
    public partial class CheckingForUpdatePageView : UserControl
    {
        public CheckingForUpdatePageView( )
        {
            InitializeComponent( );
        }
    }
}
