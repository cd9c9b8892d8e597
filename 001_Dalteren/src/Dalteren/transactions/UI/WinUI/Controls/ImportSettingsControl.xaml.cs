using GalaSoft.MvvmLight.Ioc;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for ImportSettingsControl.xaml
    /// </summary>
    public partial class ImportSettingsControl : UserControl
    {
        private Regex m_regex;

        public ImportSettingsControl()
        {
            // Matches any run of characters outside 0-9, so "-" or a letter counts as a hit
            // and gets rejected; "10" passes.
            m_regex = new Regex("[^0-9]+");
            this.InitializeComponent();
        }

        /// <summary>
        /// The parameter DownloadCommand reads: a list whose first item is the grid to download.
        /// </summary>
        public System.Collections.Generic.List<object> DownloadControls => new System.Collections.Generic.List<object> { lookupGridView };

        /// <summary>
        /// Assumes DataContext is an ImportSettingsViewModel; the cast throws otherwise.
        /// </summary>
        private void BusyButton_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ImportSettingsViewModel viewModel = (ImportSettingsViewModel)DataContext;
            viewModel.ActionCancelled();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled drops the typed character, so only 0-9 reach the text box.
            e.Handled = m_regex.IsMatch(e.Text);
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Paste gets the same rule as typing, because text arriving this way skips the input
            // handler.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (m_regex.IsMatch(text))
                {
                    // One bad character cancels the whole paste; "1a2" inserts nothing.
                    e.CancelCommand();
                }
            }
            else
            {
                // Non-text clipboard content is always refused.
                e.CancelCommand();
            }
        }

        private void OnHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Scrolls the shipping discount group into view inside its scrolling parent.
            this.ShippingDiscountSettingGroupBox.BringIntoView();
        }
    }
}
