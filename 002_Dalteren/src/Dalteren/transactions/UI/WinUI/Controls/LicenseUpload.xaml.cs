/*
 * Code-behind for a user control that only builds its XAML-defined visual tree in its constructor
 * and adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for LicenseUpload.xaml
    /// </summary>
    public partial class LicenseUpload : UserControl
    {
        public LicenseUpload()
        {            
            InitializeComponent();                              
        }
    }
}
