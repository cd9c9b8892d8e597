using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ScheduleListPage.xaml
    /// </summary>
    public partial class ScheduleListPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleListPage"/> class.
        /// </summary>
        public ScheduleListPage()
        {
            // The schedule grid is declared in XAML, so this page has no code-behind logic.
            this.InitializeComponent();
        }
    }
}
