/*
 * Code-behind for the error report control; the constructor only loads its XAML, and no further
 * behavior is defined here.
 */
using GalaSoft.MvvmLight.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for SendErrorReportControl.xaml
    /// </summary>
    public partial class SendErrorReportControl : UserControl
    {
        public SendErrorReportControl()
        {
            this.InitializeComponent();
        }
    }
}
