/*
 * Shows a modal, non-resizable dialog in which the user maps tax-code lookups from an import file
 * to known tax codes, and reports through ContinueImport whether the import should go on. The
 * constructor wires the three commands and stores the lookups and the available tax codes that the
 * hosted control binds to. ShowDialog is then called and blocks until a command closes the window.
 * Save persists the lookups only once every one has a target name, Skip closes without saving, and
 * Cancel also clears ContinueImport so the caller can stop the import.
 */
using ImportService.Helper;
using Microsoft.Win32;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class TaxMappingViewModel : DialogViewModelBase
    {
        private SystemLogger logger;

        private Telerik.Windows.Controls.RadWindow dialog;

        public TaxMappingViewModel(List<FileLookup> fileLookups, List<ListEntity> allTaxCodes)
        {
            logger = SystemLogger.getLogger(typeof(TaxMappingViewModel));
            dialog = new Telerik.Windows.Controls.RadWindow();
            dialog.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.SkipCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSkipCommand);
            this.SaveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSaveCommand);
            this.CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnCancelCommand);
            this.FileLookups = fileLookups;
            AllTaxCodes = allTaxCodes;
            // Starts as true, so Save, Skip or any other way of closing leaves the import running;
            // only OnCancelCommand sets it to false.
            ContinueImport = true;
        }

        #region Properties

        private List<FileLookup> m_fileLookups;

        public List<FileLookup> FileLookups
        {
            get { return m_fileLookups; }
            set { Set(() => FileLookups, ref m_fileLookups, value); }
        }

        private List<ListEntity> m_allTaxCodes;

        public List<ListEntity> AllTaxCodes
        {
            get { return m_allTaxCodes; }
            set { Set(() => AllTaxCodes, ref m_allTaxCodes, value); }
        }

        private bool _continueImport;

        public bool ContinueImport
        {
            get { return _continueImport; }
            // The private setter raises no change notification, because only this view model
            // changes the flag and the caller reads it after the dialog closes.
            private set { _continueImport = value; }
        }

        #endregion Properties

        #region Commands

        public ICommand SkipCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        #endregion Commands

        public override void ShowDialog()
        {
            dialog.Header = Resources.TaxCodeMapping;
            var tmControl = new Controls.TaxMappingControl();
            // The owner is the application's main window, so the dialog stays over it and opens
            // centred on it.
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // The control binds to this view model for the lookups, the tax code list and the
            // three commands.
            tmControl.DataContext = this;
            dialog.Content = tmControl;
            dialog.ShowDialog();
        }

        private List<SalesTaxCode> GetAllTaxCodes()
        {
            var allTaxCodes = new List<SalesTaxCode>();
            try
            {
                allTaxCodes = QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, null).Select(x => x as SalesTaxCode).OrderBy(y => y.Name).ToList();
            }
            catch (Exception ex)
            {
                logger.Error("Exception occurred while loading All customers", ex);
            }
            return allTaxCodes;
        }

        private void OnSaveCommand()
        {
            // When validation fails the method returns without closing, so the dialog stays open
            // for the user to finish the mapping.
            if (!Validate())
            { return; }
            try
            {
                // The lookups are stored under the "FileLookups" key and the ItemSalesTax entity
                // name. A failure is only logged, and the dialog still closes with ContinueImport
                // left true.
                ServiceFactory.FilePersistenceService.AddFile("FileLookups", EntityType.ItemSalesTax.ToString(), FileLookups);
            }
            catch (Exception ex)
            {
                logger.Error("Exception occurred while getting current lookups", ex);
            }
            dialog.Close();
        }

        private void OnSkipCommand()
        {
            dialog.Close();
        }

        private void OnCancelCommand()
        {
            ContinueImport = false;
            dialog.Close();
        }

        private bool Validate()
        {

            // A single lookup with a null or empty target name fails the whole check, while an
            // empty list passes. For example, with three lookups where the second has "", the loop
            // returns false at the second.
            foreach (var lookup in FileLookups)
            {
                if (string.IsNullOrEmpty(lookup.QuickBooksName))
                    return false;
            }
            return true;
        }
    }
}
