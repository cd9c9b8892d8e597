/*
 * Code-behind for the schedule list page, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ScheduleListPage.xaml
    /// </summary>
    public partial class ScheduleListPage
    {
        public ScheduleListPage()
        {
            InitializeComponent();
        }
    }
}
