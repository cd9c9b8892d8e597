/*
 * A WPF window whose constructor loads its XAML and then creates OK and Cancel buttons. Buttons
 * stays null until a caller sets it.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.CustomControl
{
    /// <summary>
    /// Dialog window that shows its content above the buttons listed in Buttons.
    /// </summary>
    public partial class ModernDialog : Window
    {
        public ModernDialog()
        {
            InitializeComponent();
            // IsDefault lets Enter press OK, and IsCancel lets Escape press Cancel.
            OkButton = new RadButton { Content = "OK", IsDefault = true };
            // Setting DialogResult closes a window opened with ShowDialog and returns true for OK
            // or false for Cancel.
            OkButton.Click += (sender, e) => DialogResult = true;
            CancelButton = new RadButton { Content = "Cancel", IsCancel = true };
            CancelButton.Click += (sender, e) => DialogResult = false;
        }

        public RadButton OkButton { get; private set; }

        public RadButton CancelButton { get; private set; }

        public List<RadButton> Buttons { get; set; }
    }
}
