/*
 * Attached boolean properties that, when set in XAML, wire behaviour onto Telerik controls:
 * auto-scrolling a grid on request from its view model, wizard buttons that check licensing or
 * preferences before advancing, an Excel export of a migration grid, and passing a wizard page's
 * data context to its import button. Each change callback casts the target to the expected control
 * type and subscribes a handler only if the cast succeeds; a target of any other type is ignored.
 * Buttons reach their wizard or migration step through their Tag, so the XAML must set Tag to that
 * object. For scrolling, the Loaded handler stores the grid's panel in the static Panel, and the
 * offset calculation then reads it.
 */
namespace Dalteren.transactions.UI.WinUI.Helpers
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Controls.Wizard;
    using Dalteren.transactions.UI.WinUI.ViewModel;
    using Dalteren.transactions.UI.WinUI.Controls;

    public static class AttachedProperties
    {
        /// <summary>
        /// Each property is registered with a default of false and a change callback. The callback
        /// fires only when the value changes, so writing false in XAML attaches nothing.
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, OnAutoScroll));
        public static readonly DependencyProperty MoveCurrentToNextProperty =
            DependencyProperty.RegisterAttached("MoveCurrentToNext", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, OnMoveCurrentToNext));
        public static readonly DependencyProperty DownloadSummaryProperty =
            DependencyProperty.RegisterAttached("DownloadSummary", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, OnDownloadSummary));
        public static readonly DependencyProperty MigrateProperty =
            DependencyProperty.RegisterAttached("Migrate", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, OnMigrate));
        public static readonly DependencyProperty UpdateDataContextForNextButtonProperty =
            DependencyProperty.RegisterAttached("UpdateDataContextForNextButton", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, OnUpdateDataContextForNextButton));
        /// <summary>
        /// Holds the virtualizing panel of whichever grid loaded most recently.
        /// GetVerticalScrollOffset reads its viewport height, so ControlLoaded must set it before
        /// any scroll request runs.
        /// </summary>
        private static Telerik.Windows.Controls.GridView.GridViewVirtualizingPanel Panel { get; set; }

        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }

        private static void OnAutoScroll(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gridView = d as RadGridView;
            if (gridView != null)
            {
                gridView.Loaded += ControlLoaded;
            }
        }

        /// <summary>
        /// On load, stores the grid's panel and subscribes to the UpdateVerticalScroll event of a
        /// ViewModelBaseEx data context, so the view model can ask for a scroll to a row number.
        /// The data context is read only here, so a context assigned after loading is not
        /// subscribed.
        /// </summary>
        private static void ControlLoaded(object sender, RoutedEventArgs e)
        {
            var gridView = sender as RadGridView;
            Panel = gridView.ChildrenOfType<GridViewVirtualizingPanel>().FirstOrDefault();
            var viewModel = gridView.DataContext as ViewModelBaseEx;
            if (viewModel != null)
            {
                viewModel.UpdateVerticalScroll += (rowNumber) =>
                {
                    // The scroll is queued on the grid's dispatcher, so it runs on the UI thread
                    // even when the view model raises the event from another thread.
                    gridView.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        var scrollViewer = gridView.FindChildByType<GridViewScrollViewer>();
                        scrollViewer.ScrollToVerticalOffset(AttachedProperties.GetVerticalScrollOffset(rowNumber));
                    }));
                };
            }
        }

        /// <summary>
        /// Returns the offset at which the first rowNumber rows end at the bottom of the viewport.
        /// With a viewport height of 400, row 10 gives 250, which is below 400, so the offset is 0
        /// and the view does not scroll; row 30 gives 750, and the offset is 750 - 400 = 350.
        /// </summary>
        private static double GetVerticalScrollOffset(int rowNumber)
        {
            int rowHeight = rowNumber * 25;   //25 is the (visual) height of the row
            if (rowHeight < Panel.ViewportHeight)
            {
                return 0;
            }

            return rowHeight - Panel.ViewportHeight;
        }

        public static bool GetMoveCurrentToNext(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveCurrentToNextProperty);
        }

        public static void SetMoveCurrentToNext(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveCurrentToNextProperty, value);
        }

        private static void OnMoveCurrentToNext(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as RadButton;
            if (button != null)
            {
                // The license is queried on each click. Only a licensed subscription whose
                // AutomationLimit is not 1 advances the wizard. A limit of exactly 1, or any
                // status other than Licensed, shows a not-allowed alert with a different message
                // for each case.
                button.Click += (s, ea) =>
                {
                    var licenseInfo = Dalteren.Common.ServiceFactory.LicenseService.GetSubscriptionInfo();
                    if (licenseInfo.Status == Dalteren.Common.LicenseStatus.Licensed)
                    {
                        if (licenseInfo.AutomationLimit == 1)
                        {
                            Manager.UIManager.ShowPopupAlert(Properties.Resources.NotAllowed, Properties.Resources.FeatureNotAvailableInThisVersion);
                            return;
                        }

                        // The button's Tag must hold the RadWizard, because the command is
                        // executed against that wizard to change its page.
                        RadWizardCommands.MoveCurrentToNext.Execute(null, button.Tag as RadWizard);
                    }
                    else
                    {
                        Manager.UIManager.ShowPopupAlert(Properties.Resources.NotAllowed, Properties.Resources.FeatureNotAvailableInTrialVersion);
                        return;
                    }
                };
            }
        }

        public static bool GetDownloadSummary(DependencyObject obj)
        {
            return (bool)obj.GetValue(DownloadSummaryProperty);
        }

        public static void SetDownloadSummary(DependencyObject obj, bool value)
        {
            obj.SetValue(DownloadSummaryProperty, value);
        }

        private static void OnDownloadSummary(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as RadButton;
            if (button != null)
            {
                // On click, asks for a target .xlsx file and exports the grid of the
                // MigrationStep5 held in the button's Tag. The data context of that grid serves as
                // the view model that shows the busy state. If the dialog is cancelled, nothing
                // happens.
                button.Click += (s, ea) =>
                {
                    var step5 = button.Tag as MigrationStep5;
                    var viewModel = step5.gridView.DataContext as ViewModelBaseEx;
                    var dialog = new SaveFileDialog
                    {
                        DefaultExt = ".xlsx",
                        Filter = string.Format(Properties.Resources.DataExportToFilter, ".xlsx"),
                        FilterIndex = 1,
                    };
                    if (dialog.ShowDialog() == true)
                    {
                        viewModel.ShowBusy = true;
                        // The busy flag is cleared once the export finishes, whether or not it
                        // succeeds.
                        viewModel.RunTaskInUIBackground(200, () =>
                        {
                            try
                            {
                            using (var stream = dialog.OpenFile())
                            {
                                // The using block disposes the file stream as soon as Export
                                // returns, so the file is closed before the finally block clears
                                // the busy flag.
                                step5.gridView.Export(stream, new GridViewExportOptions()
                                {
                                    Format = Telerik.Windows.Controls.ExportFormat.ExcelML,
                                    ShowColumnHeaders = true,
                                    ShowColumnFooters = true,
                                    ShowGroupFooters = false,
                                    Items = step5.gridView.Items as System.Collections.Generic.IEnumerable<object>
                                });
                            }
                            }
                            finally
                            {
                                viewModel.ShowBusy = false;
                            }
                        });
                    }
                };
            }
        }

        public static bool GetMigrate(DependencyObject obj)
        {
            return (bool)obj.GetValue(MigrateProperty);
        }

        public static void SetMigrate(DependencyObject obj, bool value)
        {
            obj.SetValue(MigrateProperty, value);
        }

        private static void OnMigrate(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as RadButton;
            if (button != null)
            {
                button.Click += (s, ea) =>
                {
                    // The button's data context must be a MigrationViewModel; with any other
                    // context, the click does nothing.
                    var viewModel = button.DataContext as MigrationViewModel;
                    if (viewModel != null)
                    {
                        // When the preferences need changing, their dialog is shown first, and the
                        // click stops if the user cannot continue from it. Without a
                        // PreferencesViewModel, this check is skipped.
                        if (viewModel.PreferencesViewModel != null && viewModel.PreferencesViewModel.NeedToChangePreferences())
                        {
                            viewModel.PreferencesViewModel.ShowDialog();
                            if (!viewModel.PreferencesViewModel.CanContinue)
                            {
                                return;
                            }
                        }

                        // The wizard is asked to move to its next page before StartMigration is
                        // called.
                        RadWizardCommands.MoveCurrentToNext.Execute(null, button.Tag as RadWizard);
                        viewModel.StartMigration();
                    }
                };
            }
        }

        public static bool GetUpdateDataContextForNextButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(UpdateDataContextForNextButtonProperty);
        }

        public static void SetUpdateDataContextForNextButton(DependencyObject obj, bool value)
        {
            obj.SetValue(UpdateDataContextForNextButtonProperty, value);
        }

        private static void OnUpdateDataContextForNextButton(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wizardPage = d as WizardPage;
            if (wizardPage != null)
            {
                // Each time the page's data context changes, the first descendant RadButton named
                // ImportButton receives the new context, so that button's bindings follow the
                // page. Descendants are searched at the moment of the change, so only buttons
                // already in the visual tree are found.
                wizardPage.DataContextChanged += (s, ea) =>
                {
                    var btns = wizardPage.ChildrenOfType<RadButton>();
                    if (btns != null && btns.Count() > 0)
                    {
                        var nextButton = btns.FirstOrDefault(x => x.Name == "ImportButton");
                        if (nextButton != null)
                        {
                            nextButton.DataContext = ea.NewValue;
                        }
                    }
                };
            }
        }
    }
}
