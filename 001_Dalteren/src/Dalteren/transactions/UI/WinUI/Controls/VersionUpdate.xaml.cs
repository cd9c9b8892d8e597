/*
 * Code-behind for the version update control, whose constructor only loads the XAML markup
 * declared for it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for VersionUpdate.xaml
    /// </summary>
    public partial class VersionUpdate : UserControl
    {
        public VersionUpdate()
        {
            InitializeComponent();
        }
    }
}
