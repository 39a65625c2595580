using System.Windows;

namespace Welsaro.Nomad.App.View
{
    /// <summary>
    /// Asks for the customer code and e-mail the program is activated with and keeps them in the
    /// settings.
    /// </summary>
    public partial class ActivationWindow : Window
    {
        private readonly Settings _settings;

        public ActivationWindow(Settings settings)
        {
            InitializeComponent();
            _settings = settings;
            CustomerCode.Text = settings.CustomerCode;
            Email.Text = settings.Email;
        }

        private void OnActivate(object sender, RoutedEventArgs e)
        {
            _settings.CustomerCode = CustomerCode.Text;
            _settings.Email = Email.Text;
            DialogResult = true;
        }
    }
}
