using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
  /// <summary>
  /// Interaction logic for SaveMappingControl.xaml
  /// </summary>
  public partial class SaveMappingControl : UserControl
  {
    /// <summary>
    /// The XAML defines no child elements, so this control renders nothing.
    /// </summary>
    public SaveMappingControl() { InitializeComponent(); }
  }
}
