/*
 * Code-behind for a WPF user control whose constructor just loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for BackupStep1.xaml
    /// </summary>
    public partial class BackupStep1 : UserControl
    {
        public BackupStep1()
        {
            InitializeComponent();
        }
    }
}
