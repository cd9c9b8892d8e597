/*
 * Code-behind for a Telerik wizard page that passes wizard events and button clicks to the
 * UPSStoreViewModel held in DataContext. The view model can veto a page move, and each loaded page
 * triggers its after-change hook. SendtoQB loads file data, advances the wizard, copies every
 * loaded entity into SelectedFileData and then finishes the import. UploadAgain sets CurrentPage
 * to 0 and clears the view model.
 */
namespace Dalteren.transactions.UI.WinUI.Pages
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Wizard;
    using Dalteren.transactions.UI.WinUI.ViewModel;
    using Dalteren.Mapping;

    /// <summary>
    /// Interaction logic for UPSStorePage.xaml
    /// </summary>
    public partial class UPSStorePage : UserControl
    {
        public UPSStorePage()
        {
            this.InitializeComponent();
        }

        private void wizard_SelectionChanging(object sender, SelectedPageChangingEventArgs e)
        {
            var viewModel = this.DataContext as UPSStoreViewModel;
            if (viewModel != null)
            {
                // OnPageChanged runs only when OnPageChanging allowed the move, so a rejected step
                // never reaches the after-change logic.
                e.Cancel = !viewModel.OnPageChanging(e.Direction);
                if (!e.Cancel)
                    viewModel.OnPageChanged(e.Direction);
            }
        }

        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as UPSStoreViewModel).ActionCancelled();
        }

        private void UploadAgain(object sender, RoutedEventArgs e)
        {
            UPSStoreViewModel viewModel = this.DataContext as UPSStoreViewModel;
            viewModel.CurrentPage = 0;
            viewModel.Clear();
        }

        private void SendtoQB(object sender, RoutedEventArgs e)
        {
            UPSStoreViewModel viewModel = this.DataContext as UPSStoreViewModel;
            // When LoadFileData returns false nothing else happens, and the wizard stays on the
            // current page.
            if (viewModel.LoadFileData())
            {
                ((RoutedUICommand)RadWizardCommands.MoveCurrentToNext).Execute(null, wizard);
                // SelectedFileData is cleared first so entities from an earlier load are not kept
                // next to the new ones.
                viewModel.SelectedFileData.Clear();
                foreach (PRIVERIOEntity priverioEntity in viewModel.FileData)
                    viewModel.SelectedFileData.Add(priverioEntity);

                if (viewModel != null)
                    viewModel.OnFinishImport();
            }
        }

        private void WizardPageLoaded(object sender, PageEventArgs e)
        {
            var viewModel = this.DataContext as UPSStoreViewModel;
            if (viewModel != null)
                viewModel.OnPageAfterChanged();
        }

        private void wizard_Finish(object sender, NavigationButtonsEventArgs e)
        {
            var viewModel = this.DataContext as UPSStoreViewModel;
            if (viewModel != null)
                viewModel.OnFinishImport();
        }
    }
}
