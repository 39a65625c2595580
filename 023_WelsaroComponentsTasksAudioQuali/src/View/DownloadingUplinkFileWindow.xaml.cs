/*
 * Window that records whether it is showing in the internal static IS_VISIBLE flag, setting it
 * when loaded and clearing it when closed, and whose button closes it.
 */
using Welsaro.Components.Tasks.AudioQuality.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Interaction logic for DownloadingUplinkFileWindow.xaml
    /// </summary>
    public partial class DownloadingUplinkFileWindow : Window
    {
        /// <summary>
        /// Static, so it holds the result of the latest Loaded or Closed event from any instance.
        /// </summary>
        internal static bool IS_VISIBLE;
        public DownloadingUplinkFileWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DownloadingUplinkFileWindow_Loaded);
            this.Closed += new EventHandler(DownloadingUplinkFileWindow_Closed);
        }

        void DownloadingUplinkFileWindow_Closed(object sender, EventArgs e)
        {
            IS_VISIBLE = false;
        }

        void DownloadingUplinkFileWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IS_VISIBLE = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from Close is swallowed, so a click never propagates an error.
            try
            {
                Close();
            }
            catch { }
        }
    }
}
