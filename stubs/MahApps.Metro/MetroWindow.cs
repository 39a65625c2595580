// Stands in for MahApps.Metro's MetroWindow (the MahApps.Metro package is not served here): a plain
// WPF Window under MahApps' XAML namespace, so the windows built on it compile.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
  public class MetroWindow : Window
  {
  }
}
