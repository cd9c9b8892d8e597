/*
 * Hosts the backup page's XAML-defined UI; the constructor only builds the visual tree through
 * InitializeComponent, and no handlers, fields or state are added here.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for BackupPage.xaml
    /// </summary>
    public partial class BackupPage : UserControl
    {
        public BackupPage()
        {
            InitializeComponent();
        }
    }
}
