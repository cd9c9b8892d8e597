/*
 * Compares the company preferences captured when the view model is built with a fresh fetch, and
 * lists each differing setting for a dialog. The constructor stores the first snapshot.
 * NeedToChangePreferences fetches the current preferences and passes each preference section to
 * AddChangedFeatures, which uses reflection to add rows. It then numbers the rows and reports
 * whether any differ. ShowDialog hosts a MigrationPreferencesControl bound to this instance; the
 * list stays empty until NeedToChangePreferences runs. The Continue and Cancel commands set the
 * CanContinue flag and close the window, while Refresh reruns the comparison into the same
 * collection.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Resources = Dalteren.transactions.UI.WinUI.Properties.Resources;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class MigrationPreferencesViewModel : DialogViewModelBase
    {
        #region private variables
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MigrationPreferencesViewModel));
        private Telerik.Windows.Controls.RadWindow m_dialog;
        private ObservableCollection<PreferenceFeature> m_unmatchedPreferenceFeatures;
        /// <summary>
        /// Fetched once in the constructor and never refreshed, so every comparison measures
        /// against the moment this view model was created.
        /// </summary>
        private Dalteren.PRIVERIO.QBCompanyPreferences m_fromCompanyPreferences;
        private Dalteren.PRIVERIO.QBCompanyPreferences m_currentCompanyPreferences;
        /// <summary>
        /// The command handlers write this field directly instead of going through the property, so
        /// those writes raise no change notification.
        /// </summary>
        private bool m_canContinue = false;
        #endregion

        #region constructor/destructors
        public MigrationPreferencesViewModel()
        {
            // Created once per view model and reused by each ShowDialog call.
            m_dialog = new Telerik.Windows.Controls.RadWindow { ResizeMode = System.Windows.ResizeMode.NoResize };
            m_unmatchedPreferenceFeatures = new ObservableCollection<PreferenceFeature>();
            m_fromCompanyPreferences = QBService.QBCompanyService.FetchCompanyPreference();

            ContinueAnywayCommand = new RelayCommand(OnContinueAnyway);
            CancelCommand = new RelayCommand(OnCancel);
            RefreshCommand = new RelayCommand(OnRefresh);
        }
        #endregion

        #region public properties
        public ICommand ContinueAnywayCommand
        {
            get; private set;
        }

        public ICommand CancelCommand
        {
            get; private set;
        }

        public ICommand RefreshCommand
        {
            get; private set;
        }

        public ObservableCollection<PreferenceFeature> UnmatchedPreferenceFeatures
        {
            get
            {
                return m_unmatchedPreferenceFeatures;
            }
            set
            {
                Set(() => UnmatchedPreferenceFeatures, ref m_unmatchedPreferenceFeatures, value);
            }
        }

        public bool CanContinue
        {
            get
            {
                return m_canContinue;
            }

            set
            {
                Set(() => CanContinue, ref m_canContinue, value);
            }
        }
        #endregion

        #region public methods

        public override void ShowDialog()
        {
            m_dialog.Header = Resources.QuickBooksSettings;
            m_dialog.SizeToContent = true;
            m_dialog.Owner = System.Windows.Application.Current.MainWindow;
            MigrationPreferencesControl content = new MigrationPreferencesControl();
            content.DataContext = this;
            m_dialog.Content = content;
            m_dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        /// <summary>
        /// Returns true when at least one row was added, and also when fetching or comparing
        /// throws. In that case an alert is shown, and the list may hold a partial set of rows that
        /// never get numbered.
        /// </summary>
        public bool NeedToChangePreferences()
        {
            // Clearing the same collection instance, instead of replacing it, keeps the bound UI
            // attached and stops Refresh from piling up duplicate rows.
            m_unmatchedPreferenceFeatures.Clear();
            try
            {
                m_currentCompanyPreferences = QBService.QBCompanyService.FetchCompanyPreference();
 
                AddChangedFeatures<Dalteren.PRIVERIO.AccountingPreferences>(m_fromCompanyPreferences.AccountingPreferences,
                    m_currentCompanyPreferences.AccountingPreferences, "Accounting");

                AddChangedFeatures<Dalteren.PRIVERIO.FinanceChargePreferences>(m_fromCompanyPreferences.FinanceChargePreferences,
                    m_currentCompanyPreferences.FinanceChargePreferences, "Finance Charge");

                AddChangedFeatures<Dalteren.PRIVERIO.JobsAndEstimatesPreferences>(m_fromCompanyPreferences.JobsAndEstimatesPreferences,
                    m_currentCompanyPreferences.JobsAndEstimatesPreferences, "Jobs And Estimates");

                AddChangedFeatures<Dalteren.PRIVERIO.MultiCurrencyPreferences>(m_fromCompanyPreferences.MultiCurrencyPreferences,
                    m_currentCompanyPreferences.MultiCurrencyPreferences, "Multi Currency");

                AddChangedFeatures<Dalteren.PRIVERIO.MultiLocationInventoryPreferences>(m_fromCompanyPreferences.MultiLocationInventoryPreferences,
                    m_currentCompanyPreferences.MultiLocationInventoryPreferences, "Multi Location Inventory");

                AddChangedFeatures<Dalteren.PRIVERIO.PurchasesAndVendorsPreferences>(m_fromCompanyPreferences.PurchasesAndVendorsPreferences,
                    m_currentCompanyPreferences.PurchasesAndVendorsPreferences, "Purchases And Vendors");

                AddChangedFeatures<Dalteren.PRIVERIO.ReportsPreferences>(m_fromCompanyPreferences.ReportsPreferences,
                    m_currentCompanyPreferences.ReportsPreferences, "Reports");

                AddChangedFeatures<Dalteren.PRIVERIO.SalesAndCustomersPreferences>(m_fromCompanyPreferences.SalesAndCustomersPreferences,
                    m_currentCompanyPreferences.SalesAndCustomersPreferences, "Sales And Customers");

                // PriceLevels is compared on its own because OfType drops PriceLevels-typed
                // properties from the section pass. The null-conditional passes null when Sales
                // And Customers is missing. If the section is missing on one side only, this adds
                // a second "null"/"not null" row under the same label.
                AddChangedFeatures<Dalteren.PRIVERIO.PriceLevels>(m_fromCompanyPreferences.SalesAndCustomersPreferences?.PriceLevels,
                    m_currentCompanyPreferences.SalesAndCustomersPreferences?.PriceLevels, "Sales And Customers");

                AddChangedFeatures<Dalteren.PRIVERIO.SalesTaxPreferences>(m_fromCompanyPreferences.SalesTaxPreferences,
                    m_currentCompanyPreferences.SalesTaxPreferences, "Sales Tax");

                AddChangedFeatures<Dalteren.PRIVERIO.TimeTrackingPreferences>(m_fromCompanyPreferences.TimeTrackingPreferences,
                    m_currentCompanyPreferences.TimeTrackingPreferences, "Time Tracking");

                AddChangedFeatures<Dalteren.PRIVERIO.ItemsAndInventoryPreferences>(m_fromCompanyPreferences.ItemsAndInventoryPreferences,
                    m_currentCompanyPreferences.ItemsAndInventoryPreferences, "Items And Inventory");
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Dalteren.transactions.UI.WinUI.Properties.Resources.Error, ex.Message);
                LOG.Error(ex);
                // Numbering is skipped on this path, so any rows already added keep SerialNO 0.
                return true;
            }

            // Rows are numbered from 1 in insertion order, so three differences get 1, 2 and 3.
            int serialNo = 1;
            foreach (var f in m_unmatchedPreferenceFeatures)
                f.SerialNO = serialNo++;

            return m_unmatchedPreferenceFeatures.Count > 0;
        }

        /// <summary>
        /// Reads every public instance property of T, except PriceLevels-typed ones, from both
        /// objects and turns each differing pair into a row. A row is kept only when the displayed
        /// strings differ. For example, two separate objects that both print "Net 30" pass the
        /// reflection filter but are dropped at the final check.
        /// </summary>
        private void AddChangedFeatures<T>(object fromCompanyObj, object currentCompanyObj, string preference)
        {
            if (CheckForNull(fromCompanyObj, currentCompanyObj, preference))
            {
                var type = typeof(T);
                // The != on object compares references, so boxed values always count as different
                // and Equals decides. A null AValue with any non-null BValue is kept.
                foreach (var pi in from pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pi => OfType(pi.PropertyType))
                                   let a = new { pi = pi, AValue = type.GetProperty(pi.Name).GetValue(fromCompanyObj, null) }
                                   let r = new { a.pi, a.AValue, BValue = type.GetProperty(a.pi.Name).GetValue(currentCompanyObj, null) }
                                   where r.AValue != r.BValue && (r.AValue == null || !r.AValue.Equals(r.BValue))
                                   select r.pi)
                {
                    var feature = GetFetature(pi.Name);
                    var AValue = pi.GetValue(fromCompanyObj, null);
                    var BValue = pi.GetValue(currentCompanyObj, null);

                    var item = new PreferenceFeature()
                    {
                        Preference = preference,
                        Feature = feature
                    };

                    // Reference entities are shown by FullName, so two references with the same
                    // FullName produce equal strings and are filtered out below.
                    if (pi.PropertyType == typeof(Dalteren.PRIVERIO.FieldRefEntity))
                    {
                        item.FromCompanyValue = (AValue as Dalteren.PRIVERIO.FieldRefEntity)?.FullName;
                        item.CurrentCompanyValue = (BValue as Dalteren.PRIVERIO.FieldRefEntity)?.FullName;
                    }
                    else
                    {
                        item.FromCompanyValue = AValue != null ? AValue.ToString() : null;
                        item.CurrentCompanyValue = BValue != null ? BValue.ToString() : null;
                    }

                    // This is an ordinal string comparison, and it is the final gate for adding a
                    // row. Both values being null also counts as equal.
                    if (item.FromCompanyValue != item.CurrentCompanyValue)
                        m_unmatchedPreferenceFeatures.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns true only when both objects are non-null, so the property walk never reads from
        /// a null object. When only one side is null, a single row is added with no Feature and
        /// literal "null"/"not null" text. When both are null, the section is skipped silently.
        /// </summary>
        private bool CheckForNull(object fromCompanyObj, object currentCompanyObj, string preference)
        {
            if (fromCompanyObj == null && currentCompanyObj == null)
                return false;

            if (fromCompanyObj == null)
            {
                m_unmatchedPreferenceFeatures.Add(new PreferenceFeature()
                {
                    Preference = preference,
                    FromCompanyValue = "null",
                    CurrentCompanyValue = "not null",
                });

                return false;
            }

            if (currentCompanyObj == null)
            {
                m_unmatchedPreferenceFeatures.Add(new PreferenceFeature()
                {
                    Preference = preference,
                    FromCompanyValue = "not null",
                    CurrentCompanyValue = "null",
                });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true for every type except PriceLevels.
        /// </summary>
        private bool OfType(Type type)
        {
            return type != typeof(Dalteren.PRIVERIO.PriceLevels);
        }

        /// <summary>
        /// Removes a trailing "Preferences" and inserts a space before each capital that is not at
        /// the start of a word. For example, "SalesTaxPreferences" becomes "SalesTax" and then
        /// "Sales Tax". A run of capitals such as "UOM" is split letter by letter into "U O M".
        /// </summary>
        private string GetFetature(string name)
        {
            if (name.EndsWith("Preferences"))
                name = name.Remove(name.LastIndexOf("Preferences"));

            return Regex.Replace(name, "(\\B[A-Z])", m => $" {m.Value[0]}");
        }

        private void OnContinueAnyway()
        {
            // The dialog closes after the flag is set, so anything that reads CanContinue after
            // closing sees true.
            m_canContinue = true;
            m_dialog.Close();
        }

        private void OnCancel()
        {
            // Only this button resets the flag. Closing the window any other way leaves the
            // previous value in place.
            m_canContinue = false;
            m_dialog.Close();
        }

        private void OnRefresh()
        {
            // The returned flag is discarded, and the refreshed result reaches the view only
            // through the collection.
            NeedToChangePreferences();
        }
        #endregion
    }

    /// <summary>
    /// One row of the comparison grid. Feature is null for rows that report a whole section missing
    /// on one side.
    /// </summary>
    public class PreferenceFeature
    {
        public int SerialNO { get; set; }
        public string Preference { get; set; }
        public string Feature { get; set; }
        public string FromCompanyValue { get; set; }
        public string CurrentCompanyValue { get; set; }
    }
}
