using System.Windows;
using Welsaro.Nomad.App.View;
using Welsaro.Nomad.App.ViewModel;

namespace Welsaro.Nomad.App
{
    /// <summary>
    /// The program: the licence first, then the shared state, the devices, the POLQA licence, GPS
    /// and PTT, then the main window, which is MainWindow before any task is created.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var start = new NomadStart(Settings.Default);
            if (!start.Activate(() => new ActivationWindow(Settings.Default).ShowDialog() == true))
            {
                MessageBox.Show(start.ActivationMessage, "Activation", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }

            start.InitializeSharedState();
            start.CreateDevices();
            start.ActivatePolqa();
            start.StartGps();
            start.StartPTT();

            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow = new MainWindow(new MainViewModel(start));
            MainWindow.Show();
        }
    }
}
