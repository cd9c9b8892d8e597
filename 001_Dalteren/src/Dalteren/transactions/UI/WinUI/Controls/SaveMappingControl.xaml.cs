/*
 * Code-behind for a WPF user control; the constructor only builds the layout declared in the
 * matching XAML.
 */
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for SaveMappingControl.xaml
    /// </summary>
    public partial class SaveMappingControl : UserControl
    {
        public SaveMappingControl()
        {          
            // Creates the elements and named fields from the XAML, so they do not exist until this
            // call returns.
            InitializeComponent();
        }
    }
}
