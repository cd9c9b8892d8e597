/*
 * Hosts the import automation page's XAML-defined UI; the constructor only calls
 * InitializeComponent and the class adds no handlers, fields or state of its own.
 */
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
    /// Interaction logic for ImportAutomationPage.xaml
    /// </summary>
    public partial class ImportAutomationPage : UserControl
    {
        public ImportAutomationPage()
        {
            InitializeComponent();
        }
    }
}
