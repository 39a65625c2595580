// Stands in for Telerik's WPF RadComboBox (Telerik UI for WPF is not served here): a plain WPF
// ComboBox under Telerik's XAML namespace, so the views that use it compile.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
  public class RadComboBox : ComboBox
  {
  }
}
