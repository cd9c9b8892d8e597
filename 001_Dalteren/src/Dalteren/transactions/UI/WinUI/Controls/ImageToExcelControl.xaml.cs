/*
 * Code-behind for a WPF user control that adds no logic beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for ImageToExcelControl.xaml
    /// </summary>
    public partial class ImageToExcelControl : UserControl
    {
        public ImageToExcelControl()
        {
            // Builds the element tree declared in the matching XAML.
            InitializeComponent();
        }
    }

}
