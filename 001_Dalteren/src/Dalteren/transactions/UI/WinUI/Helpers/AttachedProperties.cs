/*
 * Attached properties that, once set in XAML, hook behaviour onto Telerik controls through event
 * handlers. A RadGridView scrolls when its view model raises UpdateVerticalScroll. RadButtons can
 * advance a RadWizard after a licence check, export a migration grid to an Excel file, or check
 * preferences and then start a migration. A WizardPage passes each new DataContext to its button
 * named GoNext. Each change callback only subscribes handlers, and the real work runs later on
 * Loaded, Click or DataContextChanged. The wizard buttons read their target from Tag, either a
 * RadWizard or a MigrationStep5, and the migration button reads its MigrationViewModel from
 * DataContext.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Wizard;
using Dalteren.Common;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class AttachedProperties
    {

        #region AutoScroll

        /// <summary>
        /// The callback runs when the value changes from its false default, so setting it to True
        /// in XAML is what attaches the Loaded handler.
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(AttachedProperties),
                new PropertyMetadata(false, OnAutoScroll));

        /// <summary>
        /// Gets an attached property.
        /// <para>For use on RadGridView actually, as is listens and updates for an attached Viewmodel's UpdateVerticalScroll event</para>
        /// </summary>
        /// <param name="obj">Bound property to attach too</param>
        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }

        /// <summary>
        /// Controls other than RadGridView are ignored. The grid is searched on Loaded rather than
        /// here, once its visual tree holds the virtualizing panel and scroll viewer.
        /// </summary>
        private static void OnAutoScroll(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RadGridView)
            {
                ((RadGridView)d).Loaded += ControlLoaded;
            }
        }

        //Setting ThePanel at the class leveL here, as this should stay the same throughout the life of this page.
        private static GridViewVirtualizingPanel Panel { get; set; }

        //Finds our RadGridView
        //    * sets Event to do the work on the viewmodel calling the listener event.
        private static void ControlLoaded(object sender, RoutedEventArgs e)
        {
            var gridView = sender as RadGridView;
            // Panel is a single static slot, so GetVerticalScrollOffset measures every grid
            // against the panel of the most recently loaded one. It stays null if no
            // GridViewVirtualizingPanel is found.
            Panel = gridView.ChildrenOfType<GridViewVirtualizingPanel>().FirstOrDefault();
            // Only a DataContext deriving from ViewModelBaseEx gets the scroll hookup. Any other
            // DataContext, or a null one, leaves the grid unchanged.
            var viewModel = gridView.DataContext as ViewModelBaseEx;
            if (viewModel != null)
            {
                // The scroll is queued through the grid's Dispatcher with BeginInvoke. The view
                // model can therefore raise the event from any thread, and the scroll viewer is
                // touched only on the UI thread after the event returns.
                viewModel.UpdateVerticalScroll += rowNumber => gridView.Dispatcher.BeginInvoke(new Action(
                    () => gridView.FindChildByType<GridViewScrollViewer>().ScrollToVerticalOffset(GetVerticalScrollOffset(rowNumber))
                        ));
            }
        }

        //Gets the Vertical offset of rows we want to hover
        private static double GetVerticalScrollOffset(int rowNumber)
        {
            // Each row counts as 25 units of height, and the result is the offset that puts that
            // row at the bottom of the viewport. With a viewport height of 400, row 10 gives 250,
            // which fits, so 0 is returned; row 40 gives 1000 and returns 600.
            int preferredVerticalScrollPosition = rowNumber * 25;
            if (preferredVerticalScrollPosition < Panel.ViewportHeight)
            {
                return 0;
            }
            else
            {
                return preferredVerticalScrollPosition - Panel.ViewportHeight;
            }
        }
        #endregion

        #region MoveCurrentToNext

        public static readonly DependencyProperty MoveCurrentToNextProperty =
           DependencyProperty.RegisterAttached("MoveCurrentToNext", typeof(bool), typeof(AttachedProperties),
               new PropertyMetadata(false, OnMoveCurrentToNext));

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
                button.Click += (s, ea) =>
                {
                    // The subscription is read on each click rather than cached, so a licence
                    // change takes effect on the next click.
                    var LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    if (LicenseInfo.Status == LicenseStatus.Licensed)
                    {
                        // Only a Licensed status with an AutomationLimit other than 1 reaches the
                        // wizard command, which runs against the RadWizard held in the button's
                        // Tag. A limit of 1 and every non-licensed status each show their own
                        // alert instead.
                        if (LicenseInfo.AutomationLimit == 1)
                        {
                            UIManager.ShowPopupAlert(Resources.NotAllowed, Resources.FeatureNotAvailableInThisVersion);
                            return;
                        }
                        else
                        {
                            (RadWizardCommands.MoveCurrentToNext as System.Windows.Input.RoutedUICommand).Execute(null, (button.Tag as RadWizard));
                        }
                    }
                    else
                    {
                        UIManager.ShowPopupAlert(Resources.NotAllowed, Resources.FeatureNotAvailableInTrialVersion);
                    }
                };
            }
        }
        #endregion

        #region DownloadSummary

        public static readonly DependencyProperty DownloadSummaryProperty =
            DependencyProperty.RegisterAttached("DownloadSummary", typeof(bool), typeof(AttachedProperties),
               new PropertyMetadata(false, OnDownloadSummary));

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
                button.Click += (s, ea) =>
                {
                    // The button's Tag must hold the MigrationStep5 whose gridView is exported.
                    var gridView = (button.Tag as MigrationStep5).gridView;
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.DefaultExt = ".xlsx";
                    // With the extension filled in, the filter reads Microsoft Excel .xlsx|*.xlsx,
                    // a single entry, which is why FilterIndex is 1.
                    dialog.Filter = string.Format("Microsoft Excel {0}|*{0}", ".xlsx");
                    dialog.FilterIndex = 1;
                    if (dialog.ShowDialog() == true)
                    {
                        var viewModel = gridView.DataContext as ViewModelBaseEx;
                        // ShowBusy is raised on the UI thread before the export is handed to
                        // RunTaskInUIBackground, and the finally below lowers it again. A
                        // cancelled dialog skips all of this and leaves the busy state unchanged.
                        viewModel.ShowBusy = true;
                        viewModel.RunTaskInUIBackground(200, () =>
                        {
                            try
                            {
                            using (var stream = dialog.OpenFile())
                            {
                                // The export writes ExcelML with column headers and footers but no
                                // group footers, taking the grid's Items as the rows. The using
                                // block closes the stream before busy is cleared.
                                gridView.Export(stream, new GridViewExportOptions
                                {
                                    Format = ExportFormat.ExcelML,
                                    ShowColumnHeaders = true,
                                    ShowColumnFooters = true,
                                    ShowGroupFooters = false,
                                    Items = gridView.Items as System.Collections.Generic.IEnumerable<object>
                                });
                            }
                            }
                            finally
                            {
                                // Busy is cleared once the export ends, whether or not it throws.
                                viewModel.ShowBusy = false;
                            }
                        });
                    }
                };
            }
        }
        #endregion

        #region Migrate

        public static readonly DependencyProperty MigrateProperty =
            DependencyProperty.RegisterAttached("Migrate", typeof(bool), typeof(AttachedProperties),
               new PropertyMetadata(false, OnMigrate));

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
                    // Nothing happens unless the button's DataContext is a MigrationViewModel.
                    // UpdateDataContextForNextButton is one way that context reaches a button
                    // named GoNext.
                    var viewModel = button.DataContext as MigrationViewModel;
                    if (viewModel != null)
                    {
                        if (viewModel.PreferencesViewModel != null)
                        {
                            // The preferences dialog is shown only when NeedToChangePreferences
                            // reports that a change is needed. Closing it without CanContinue
                            // stops the click before the wizard moves or the migration starts. A
                            // null PreferencesViewModel skips the check entirely.
                            if (viewModel.PreferencesViewModel.NeedToChangePreferences())
                            {
                                viewModel.PreferencesViewModel.ShowDialog();
                                if (!viewModel.PreferencesViewModel.CanContinue)
                                    return;
                            }
                        }
                        (RadWizardCommands.MoveCurrentToNext as System.Windows.Input.RoutedUICommand).Execute(null, (button.Tag as RadWizard));
                        // The wizard moves to its next page first, and the migration starts
                        // afterwards.
                        viewModel.StartMigration();
                    }
                };
            }
        }
        #endregion

        #region UpdateDataContextForNextButton

        public static readonly DependencyProperty UpdateDataContextForNextButtonProperty =
            DependencyProperty.RegisterAttached("UpdateDataContextForNextButton", typeof(bool), typeof(AttachedProperties),
               new PropertyMetadata(false, OnUpdateDataContextForNextButton));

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
                wizardPage.DataContextChanged += (s, ea) =>
                {
                    // The descendants are searched again on every DataContext change. A page with
                    // no RadButton, or none named GoNext, is left alone.
                    var radButtons = wizardPage.ChildrenOfType<Telerik.Windows.Controls.RadButton>();
                    if (radButtons != null && radButtons.Count() > 0)
                    {
                        var button = radButtons.FirstOrDefault(x => x.Name == "GoNext");
                        if (button != null)
                        {
                            // The button receives the new value directly, so a click handler that
                            // reads the button's DataContext, as OnMigrate does, follows the
                            // page's current DataContext.
                            button.DataContext = ea.NewValue;
                        }
                    }
                };
            }
        }
        #endregion
    }
}
