/*
 * Drives a dialog in which the user fills in a QuickBooks name for each tax entry listed in
 * FileLookups. ShowDialog hosts a TaxMappingControl bound to this view model in a window. The
 * Save, Skip and Cancel commands each close that window, and ContinueImport records which one was
 * used. Save writes the lookups through the file persistence service only once every entry has a
 * QuickBooks name; otherwise the window stays open. Skip closes without saving, and Cancel also
 * sets ContinueImport to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Properties;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class TaxMappingViewModel : DialogViewModelBase
    {
        private SystemLogger logger;

        /// <summary>
        /// One window is created per view model; ShowDialog fills and opens it, and every command
        /// handler closes it.
        /// </summary>
        private Telerik.Windows.Controls.RadWindow dialog;
        private List<FileLookup> m_fileLookups;
        private List<ListEntity> m_allTaxCodes;
        /// <summary>
        /// Starts true in the constructor and has no change notification, so callers read it after
        /// the window closes.
        /// </summary>
        private bool m_continueImport;

        /// <summary>
        /// Commands are created before the lists are assigned, and the list setters go through Set
        /// so bound controls are notified of the initial values.
        /// </summary>
        public TaxMappingViewModel(List<FileLookup> fileLookups, List<ListEntity> allTaxCodes)
        {
            logger = SystemLogger.getLogger(typeof(TaxMappingViewModel));
            dialog = new Telerik.Windows.Controls.RadWindow();
            dialog.ResizeMode = System.Windows.ResizeMode.NoResize;

            SkipCommand = new RelayCommand(OnSkipCommand);
            SaveCommand = new RelayCommand(OnSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);

            FileLookups = fileLookups;
            AllTaxCodes = allTaxCodes;

            ContinueImport = true;
        }

        #region Public Properties
        public List<FileLookup> FileLookups
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_fileLookups; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(() => FileLookups, ref m_fileLookups, value); }
        }

        public List<ListEntity> AllTaxCodes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_allTaxCodes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(() => AllTaxCodes, ref m_allTaxCodes, value); }
        }

        public bool ContinueImport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_continueImport; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { m_continueImport = value; }
        }

        public ICommand SkipCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public ICommand SaveCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public ICommand CancelCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The control's DataContext is this view model, so its bindings reach FileLookups,
        /// AllTaxCodes and the three commands, and the window is centred over the application's
        /// main window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowDialog()
        {
            dialog.Header = Resources.TaxCodeMapping;
            var cancellationFeeMappingControl = new TaxMappingControl();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            cancellationFeeMappingControl.DataContext = this;
            dialog.Content = cancellationFeeMappingControl;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Fetches sales tax codes from QuickBooks sorted by name; if the fetch throws, the error
        /// is logged and an empty list is returned instead.
        /// </summary>
        private List<SalesTaxCode> GetAllTaxCodes()
        {
            List<SalesTaxCode> taxCodes = new List<SalesTaxCode>();
            try
            {
                taxCodes =
                    QBGeneralService.FetchEntityList(EntityType.SalesTaxCode).Select(x => x as SalesTaxCode).OrderBy(y => y.Name).ToList();
            }
            catch (Exception ex)
            {
                logger.Error("Failed to get Tax Codes from Quickbooks.", ex);
            }
            return taxCodes;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// A failed validation returns before saving or closing, leaving the dialog open for the
        /// user to finish the mapping. A failed save is only logged, and the dialog still closes,
        /// so ContinueImport stays true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSaveCommand()
        {
            if (!Validate()) return;
            try
            {
                // The lookups are stored under the TAX history action name with the tax file name
                // constant.
                ServiceFactory.FilePersistenceService.AddFile(Dalteren.PRIVERIO.HistoryAction.TAX.ToString(), DalteRenConstants.TAX_FILENAME, FileLookups);
            }
            catch (Exception ex)
            {
                logger.Error("Failed to save tax mapping file.", ex);
            }
            dialog.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSkipCommand()
        {
            dialog.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancelCommand()
        {
            ContinueImport = false;
            dialog.Close();
        }

        /// <summary>
        /// Passes only when every lookup has a non-empty QuickBooks name; an empty list passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Validate()
        {
            foreach (FileLookup lookup in FileLookups)
                if (string.IsNullOrEmpty(lookup.QuickBooksName)) return false;
            return true;
        }
        #endregion
    }
}
