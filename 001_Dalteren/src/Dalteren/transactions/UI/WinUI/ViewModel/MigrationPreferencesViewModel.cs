/*
 * Compares company preferences captured when the view model is built with a fresh fetch, and lists
 * each differing setting as a numbered row for a modal dialog. NeedToChangePreferences rebuilds
 * the shared row list by running AddChangedFeatures over each preference group, then returns
 * whether any row exists. ShowDialog binds a MigrationPreferencesControl to this view model.
 * Continue Anyway and Cancel record the choice in CanContinue and close the window, while Refresh
 * reruns the comparison. Construct first (the baseline snapshot), then call
 * NeedToChangePreferences, then ShowDialog, then read CanContinue.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using QBService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Text.RegularExpressions;
using System.Reflection;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Conflict Data设置弹窗实体
    /// </summary>
    public class MigrationPreferencesViewModel : DialogViewModelBase
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MigrationPreferencesViewModel));
        /// <summary>
        /// One window per view model; ShowDialog fills in its content and owner each time it is
        /// called.
        /// </summary>
        private RadWindow m_dialog = new RadWindow() { ResizeMode = System.Windows.ResizeMode.NoResize };

        /// <summary>
        /// Shared by NeedToChangePreferences, AddChangedFeatures and CheckForNull; the same
        /// instance is cleared and refilled so the bound view follows the changes.
        /// </summary>
        private ObservableCollection<PreferenceFeature> m_unmatchedPreferenceFeatures = new ObservableCollection<PreferenceFeature>();
        /// <summary>
        /// Baseline taken once in the constructor; later preference changes only show up as
        /// differences against this snapshot.
        /// </summary>
        private QBCompanyPreferences m_fromCompanyPreferences;
        /// <summary>
        /// Replaced on every comparison, including each Refresh.
        /// </summary>
        private QBCompanyPreferences m_currentCompanyPreferences;
        private bool m_canContinue = false;
        public MigrationPreferencesViewModel()
        {
            m_fromCompanyPreferences = QBService.QBCompanyService.FetchCompanyPreference();
            ContinueAnywayCommand = new RelayCommand(OnContinueAnyway);
            CancelCommand = new RelayCommand(OnCancel);
            RefreshCommand = new RelayCommand(OnRefresh);
        }

        public ICommand ContinueAnywayCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// The setter raises change notification when the list is replaced, but this class only
        /// mutates the existing instance.
        /// </summary>
        public ObservableCollection<PreferenceFeature> UnmatchedPreferenceFeatures
        {
            get
            {
                return m_unmatchedPreferenceFeatures;
            }
            set
            {
                this.Set(() => this.UnmatchedPreferenceFeatures, ref m_unmatchedPreferenceFeatures, value);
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
                this.Set(() => this.CanContinue, ref m_canContinue, value);
            }
        }

        public override void ShowDialog()
        {
            m_dialog.Header = Properties.Resources.QuickBooksSettings;
            m_dialog.SizeToContent = true;
            m_dialog.Owner = Application.Current.MainWindow;

            MigrationPreferencesControl control = new MigrationPreferencesControl();
            control.DataContext = this;
            m_dialog.Content = control;

            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        public bool NeedToChangePreferences()
        {
            // Clearing first makes Refresh rebuild the list instead of appending duplicate rows.
            m_unmatchedPreferenceFeatures.Clear();

            try
            {
                m_currentCompanyPreferences = QBService.QBCompanyService.FetchCompanyPreference();

                AddChangedFeatures<AccountingPreferences>(m_fromCompanyPreferences.AccountingPreferences, m_currentCompanyPreferences.AccountingPreferences, "Accounting preferences");
                AddChangedFeatures<FinanceChargePreferences>(m_fromCompanyPreferences.FinanceChargePreferences, m_currentCompanyPreferences.FinanceChargePreferences, "Finance charge");
                AddChangedFeatures<JobsAndEstimatesPreferences>(m_fromCompanyPreferences.JobsAndEstimatesPreferences, m_currentCompanyPreferences.JobsAndEstimatesPreferences, "Jobs & estimates preferences");
                AddChangedFeatures<MultiCurrencyPreferences>(m_fromCompanyPreferences.MultiCurrencyPreferences, m_currentCompanyPreferences.MultiCurrencyPreferences, "Multicurrency preferences");
                AddChangedFeatures<MultiLocationInventoryPreferences>(m_fromCompanyPreferences.MultiLocationInventoryPreferences, m_currentCompanyPreferences.MultiLocationInventoryPreferences, "Multi-location inventory");
                AddChangedFeatures<PurchasesAndVendorsPreferences>(m_fromCompanyPreferences.PurchasesAndVendorsPreferences, m_currentCompanyPreferences.PurchasesAndVendorsPreferences, "Purchases and vendors preferences");
                AddChangedFeatures<ReportsPreferences>(m_fromCompanyPreferences.ReportsPreferences, m_currentCompanyPreferences.ReportsPreferences, "Reports preferences");
                AddChangedFeatures<SalesAndCustomersPreferences>(m_fromCompanyPreferences.SalesAndCustomersPreferences, m_currentCompanyPreferences.SalesAndCustomersPreferences, "Sales & customers preferences");
                // PriceLevels is nested in SalesAndCustomersPreferences and filtered out by
                // OfType, so it is compared here on its own properties under the same heading. If
                // the parent group is null on one side, both this call and the one above add a
                // NULL row.
                AddChangedFeatures<PriceLevels>(m_fromCompanyPreferences.SalesAndCustomersPreferences?.PriceLevels, m_currentCompanyPreferences.SalesAndCustomersPreferences?.PriceLevels, "Sales & customers preferences");
                AddChangedFeatures<SalesTaxPreferences>(m_fromCompanyPreferences.SalesTaxPreferences, m_currentCompanyPreferences.SalesTaxPreferences, "Sales tax");
                AddChangedFeatures<TimeTrackingPreferences>(m_fromCompanyPreferences.TimeTrackingPreferences, m_currentCompanyPreferences.TimeTrackingPreferences, "Time tracking");
                AddChangedFeatures<ItemsAndInventoryPreferences>(m_fromCompanyPreferences.ItemsAndInventoryPreferences, m_currentCompanyPreferences.ItemsAndInventoryPreferences, "Items & Inventory preferences");
            }
            catch (Exception e)
            {
                // Any failure, including reflection errors from AddChangedFeatures, is reported
                // and treated as a mismatch. Rows added before the failure stay in the list
                // unnumbered.
                UIManager.ShowPopupAlert(Properties.Resources.Error, e.Message);
                LOG.Error(e);
                return true;
            }

            // Numbers are 1-based in insertion order and include placeholder rows from
            // CheckForNull; for example, three rows get 1, 2 and 3.
            var serialNo = 1;
            foreach (var feature in m_unmatchedPreferenceFeatures)
            {
                feature.SerialNO = serialNo++;
            }

            return m_unmatchedPreferenceFeatures.Count > 0;
        }

        /// <summary>
        /// Reflects over T's public instance properties, skipping PriceLevels-typed ones. It keeps
        /// a property when the two values are neither the same reference nor Equals. Both objects
        /// must be instances of T, otherwise GetValue throws.
        /// </summary>
        private void AddChangedFeatures<T>(object fromCompanyObj, object currentCompanyObj, string preference)
        {
            if (!CheckForNull(fromCompanyObj, currentCompanyObj, preference))
            {
                return;
            }

            var type = typeof(T);
            foreach (var property in from pi in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(pi => OfType(pi.PropertyType))
                                     select new { pi, value = type.GetProperty(pi.Name).GetValue(fromCompanyObj, null) }
                                         into a
                                     select new { a, value2 = type.GetProperty(a.pi.Name).GetValue(currentCompanyObj, null) } into a
                                     where !(a.a.value == a.value2) && !(a.a.value != null && a.a.value.Equals(a.value2))
                                     select a.a.pi)
            {
                var feature = GetFetature(property.Name);
                var fromValue = property.GetValue(fromCompanyObj, null);
                var currentValue = property.GetValue(currentCompanyObj, null);

                var item = new PreferenceFeature() { Preference = preference, Feature = feature };
                // Reference entities are shown by FullName rather than by ToString.
                if (property.PropertyType == typeof(FieldRefEntity))
                {
                    item.FromCompanyValue = (fromValue as FieldRefEntity)?.FullName;
                    item.CurrentCompanyValue = (currentValue as FieldRefEntity)?.FullName;
                }
                else
                {
                    item.FromCompanyValue = fromValue?.ToString();
                    item.CurrentCompanyValue = currentValue?.ToString();
                }

                // The final test is on the displayed strings, so values that differ but display
                // the same (such as two references with equal FullName) produce no row.
                if (item.FromCompanyValue != item.CurrentCompanyValue)
                {
                    m_unmatchedPreferenceFeatures.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns true only when both objects exist. If exactly one is null, a placeholder row
        /// with no Feature is added and false is returned; if both are null, nothing is added.
        /// </summary>
        private bool CheckForNull(object fromCompanyObj, object currentCompanyObj, string preference)
        {
            if (fromCompanyObj == null && currentCompanyObj == null)
            {
                return false;
            }
            else if (fromCompanyObj == null)
            {
                m_unmatchedPreferenceFeatures.Add(new PreferenceFeature() { Preference = preference, FromCompanyValue = "NULL", CurrentCompanyValue = "Set option" });
                return false;
            }
            else if (currentCompanyObj == null)
            {
                m_unmatchedPreferenceFeatures.Add(new PreferenceFeature() { Preference = preference, FromCompanyValue = "Set option", CurrentCompanyValue = "NULL" });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Excludes the nested PriceLevels object so it is not judged by Equals as a whole;
        /// NeedToChangePreferences compares its properties separately.
        /// </summary>
        private bool OfType(Type type)
        {
            return type != typeof(PriceLevels);
        }

        /// <summary>
        /// Turns a property name into a label: a trailing "Ref" is dropped and a space is put
        /// between each lowercase-uppercase pair. For example, "DefaultAccountRef" becomes
        /// "DefaultAccount" and then "Default Account". Runs of capitals are not split.
        /// </summary>
        private string GetFetature(string name)
        {
            if (name.EndsWith("Ref"))
            {
                name = name.Remove(name.LastIndexOf("Ref"));
            }

            return Regex.Replace(name, "[a-z][A-Z]", m => $"{m.Value[0]} {m.Value[1]}");
        }

        private void OnContinueAnyway()
        {
            // Sets the field directly, so no change notification is raised; callers read
            // CanContinue after the dialog closes.
            m_canContinue = true;
            m_dialog.Close();
        }

        private void OnCancel()
        {
            m_canContinue = false;
            m_dialog.Close();
        }

        private void OnRefresh()
        {
            // Only rebuilds the list shown in the open dialog; the returned flag is ignored.
            NeedToChangePreferences();
        }
    }

    /// <summary>
    /// Conflict Data数据实体
    /// </summary>
    public class PreferenceFeature
    {
        /// <summary>
        /// Assigned only at the end of NeedToChangePreferences.
        /// </summary>
        public int SerialNO { get; set; }
        public string Preference { get; set; }
        /// <summary>
        /// Left null on rows added by CheckForNull.
        /// </summary>
        public string Feature { get; set; }
        public string FromCompanyValue { get; set; }
        public string CurrentCompanyValue { get; set; }
    }
}
