using GalaSoft.MvvmLight.Ioc;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Wizard;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ImportPage.xaml
    /// </summary>
    public partial class ImportPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportPage"/> class.
        /// </summary>
        public ImportPage()
        {
            // Builds the wizard whose events drive the ImportViewModel page steps.
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when [selection changing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectedPageChangingEventArgs"/> instance containing the event data.</param>
        private void wizard_SelectionChanging(object sender, SelectedPageChangingEventArgs e)
        {
            // The view model can veto the move: OnPageChanging returning false cancels the page
            // change. OnPageChanged only runs when the move goes ahead, so a cancelled move never
            // reaches it.
            ImportViewModel model = this.DataContext as ImportViewModel;

            // Check model
            if (model != null)
            {
                // Send the direction to the viewmodel
                e.Cancel = !model.OnPageChanging(e.Direction);

                // Check if we are canceled
                if (!e.Cancel)
                {
                    // Send the direction to the viewmodel
                    model.OnPageChanged(e.Direction);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the BusyButton_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, a missing or mistyped DataContext is not checked here and
            // leads to a NullReferenceException.
            var model = (this.DataContext as global::Dalteren.transactions.UI.WinUI.ViewModel.ImportViewModel);

            model.ActionCancelled();
        }

        /// <summary>
        /// Uploads the again.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UploadAgain(object sender, RoutedEventArgs e)
        {
            ImportViewModel model = this.DataContext as ImportViewModel;
            // Going back to page 0 before Clear returns the user to the first wizard page with an
            // emptied import.
            model.CurrentPage = 0;
            model.Clear();
        }

        /// <summary>
        /// Called when [Clicked Send to QB].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SendtoQB(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // The button's CommandParameter is read by reflection. It must expose a public View
            // property holding a RadGridView, or this line throws.
            var view = (RadGridView)btn.CommandParameter.GetType().GetProperty("View").GetValue(btn.CommandParameter, null);

            ImportViewModel model = this.DataContext as ImportViewModel;
            // Only the rows currently in the view are sent, so the grid's filtering and sorting
            // decide what is imported. Each item must be a PRIVERIOEntity.
            model.SelectedFileData.Clear();

            // The model is used here before the null check below, so a null DataContext already
            // fails at the earlier Clear call.
            foreach (var item in view.Items) { model.SelectedFileData.Add((Dalteren.Mapping.PRIVERIOEntity)item); }

            if (model != null )
            {
                model.OnFinishImport();
            }
        }

        /// <summary>
        /// Called when [wizard page loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PageEventArgs"/> instance containing the event data.</param>
        private void WizardPageLoaded(object sender, PageEventArgs e)
        {
            ImportViewModel model = this.DataContext as ImportViewModel;
            if (model != null)
            {
                // Runs after each wizard page has loaded, once OnPageChanged has already run for
                // an accepted move.
                model.OnPageAfterChanged();
            }
        }

        /// <summary>
        /// Called when [save or sync].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NavigationButtonsEventArgs"/> instance containing the event data.</param>
        private void wizard_Finish(object sender, Telerik.Windows.Controls.NavigationButtonsEventArgs e)
        {
            ImportViewModel model = this.DataContext as ImportViewModel;
            if (model != null)
            {
                // The wizard's Finish button and the Send to QB footer button both call
                // OnFinishImport.
                model.OnFinishImport();
            }
        }
    }
}
