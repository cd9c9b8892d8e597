/*
 * Forwards the wizard's events to the UPSStoreViewModel held in DataContext. Before each page
 * move, the view model's OnPageChanging can veto it, and OnPageChanged runs only if the move goes
 * ahead. The send handler loads the file data, moves the wizard to the next page, copies FileData
 * into SelectedFileData and then starts the import. Upload-again returns the wizard to the first
 * page and clears the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Wizard;
using Dalteren.transactions.UI.WinUI;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for UPSStorePage.xaml
    /// </summary>
    public partial class UPSStorePage : UserControl
    {
        public UPSStorePage()
        {
            InitializeComponent();
        }

        private void wizard_SelectionChanging(object sender, SelectedPageChangingEventArgs e)
        {
            var upsStoreViewModel = this.DataContext as UPSStoreViewModel;

            if (upsStoreViewModel != null)
            {
                // If OnPageChanging returns false, the move is cancelled and OnPageChanged is not
                // called.
                e.Cancel = !upsStoreViewModel.OnPageChanging(e.Direction);

                if (!e.Cancel)
                {
                    upsStoreViewModel.OnPageChanged(e.Direction);
                }
            }
        }

        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as UPSStoreViewModel).ActionCancelled();
        }

        private void UploadAgain(object sender, RoutedEventArgs e)
        {
            var UPSStoreViewModel = this.DataContext as UPSStoreViewModel;

            // Setting CurrentPage to 0 returns the wizard to its first page before the view
            // model's data is cleared.
            UPSStoreViewModel.CurrentPage = 0;
            UPSStoreViewModel.Clear();
        }

        private void SendtoQB(object sender, RoutedEventArgs e)
        {
            var upsStoreViewModel = this.DataContext as UPSStoreViewModel;

            // If LoadFileData returns false, nothing else runs: the wizard stays on its page and
            // no import starts.
            if (upsStoreViewModel.LoadFileData())
            {
                (RadWizardCommands.MoveCurrentToNext as RoutedUICommand).Execute(null, wizard);

                // The existing collection is emptied and refilled with every FileData item before
                // OnFinishImport runs.
                upsStoreViewModel.SelectedFileData.Clear();

                foreach (var item in upsStoreViewModel.FileData)
                {
                    upsStoreViewModel.SelectedFileData.Add(item);
                }

                if (upsStoreViewModel != null)
                {
                    upsStoreViewModel.OnFinishImport();
                }
            }
        }       

        private void WizardPageLoaded(object sender, PageEventArgs e)
        {
            var upsStoreViewModel = this.DataContext as UPSStoreViewModel;

            if (upsStoreViewModel != null)
            {
                upsStoreViewModel.OnPageAfterChanged();
            }
        }

        /// <summary>
        /// The Finish button starts the same import that a successful send starts.
        /// </summary>
        private void wizard_Finish(object sender, NavigationButtonsEventArgs e)
        {
            var stpFileImportViewModel = this.DataContext as UPSStoreViewModel;

            if (stpFileImportViewModel != null)
            {
                stpFileImportViewModel.OnFinishImport();
            }
        }
    }
}
