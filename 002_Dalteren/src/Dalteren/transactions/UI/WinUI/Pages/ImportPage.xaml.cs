using System.Windows;
using System.Windows.Controls;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Wizard;
using Telerik.Windows.Controls.GridView;
using Dalteren.Mapping;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ImportPage.xaml
    /// </summary>
    public partial class ImportPage
    {
        public ImportPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wizard start
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wizard_SelectionChanging(object sender, SelectedPageChangingEventArgs e)
        {
            var model = DataContext as ImportViewModel;
            if (model != null)
            {
                // Forward or Backward Navigation send notification to the viewmodel
                e.Cancel = !model.OnPageChanging(e.Direction);
                if (!e.Cancel)
                    model.OnPageChanged(e.Direction);
            }
        }

        void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ImportViewModel).ActionCancelled();
        }

        private void UploadAgain(object sender, RoutedEventArgs e)
        {
            var model = DataContext as ImportViewModel;
            // Going back to the first page and clearing the model starts a fresh upload.
            model.CurrentPage = 0;
            model.Clear();
        }

        private void SendtoQB(object sender, RoutedEventArgs e)
        {
            var button = (RadButton)sender;

            //The CommandParameter passed in the button is an anonymous object.
            //That's why the grid is read from its property by reflection, and all of its items are taken.
            var grid = (RadGridView)button.CommandParameter.GetType().GetProperty("View").GetValue(button.CommandParameter, null);
            var model = DataContext as ImportViewModel;
            // The list is rebuilt from the grid's current items on every send, so repeated clicks
            // never add rows twice.
            model.SelectedFileData.Clear();
            foreach (var item in grid.Items)
                model.SelectedFileData.Add((PRIVERIOEntity)item);


            if (model != null)
                model.OnFinishImport();

        }

        /// <summary>
        /// When a wizard page is loaded this sends a notifcation to the viewmodel that the current page has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardPageLoaded(object sender, PageEventArgs e)
        {
            // Runs after the new page has loaded, unlike OnPageChanged, which runs while the
            // change is still pending.
            var model = DataContext as ImportViewModel;
            if (model != null)
                model.OnPageAfterChanged();
        }

        /// <summary>
        /// Wizard end
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wizard_Finish(object sender, NavigationButtonsEventArgs e)
        {
            // Finishing the wizard starts the same import that the Send to QuickBooks button does.
            var model = DataContext as ImportViewModel;
            if (model != null)
                model.OnFinishImport();
        }
    }
}
