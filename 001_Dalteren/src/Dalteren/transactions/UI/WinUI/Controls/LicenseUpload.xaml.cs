/*
 * Code-behind for a WPF user control whose only logic is its constructor, which builds the layout
 * declared in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.Manager;
using CommonServiceLocator;
using Dalteren.PRIVERIO;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using System.Windows.Interop;
using Telerik.Windows.Controls;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using log4net;
using Dalteren.Common;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for LicenseUpload.xaml
    /// </summary>
    public partial class LicenseUpload : UserControl
    {
        public LicenseUpload()
        {
            // This must run before any named element from the XAML is used, or those fields stay
            // null and the control shows nothing.
            InitializeComponent();
        }
    }
}
