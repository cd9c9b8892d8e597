/*
 * Runs an import view model over a fixed entity list from static data with two wizard steps, and
 * checks the chosen file's headers against a default mapping before loading the data. Choosing a
 * date format at once writes it into the user's import settings. The constructor preselects
 * "MM/DD/YYYY", so that save also runs during construction. The send button visibility is a bound
 * string: it is hidden at start and when a sync begins, and shown when the
 * DateSettingsCancelledOrOpened event fires. LoadFileData reports missing required headers through
 * ErrorMessage and returns false instead of starting the load.
 */
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class UPSStoreViewModel : ImportViewModel
    {
        private string m_errorMessage;

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { Set(() => ErrorMessage, ref m_errorMessage, value); }
        }

        private string m_sendToQBButtonVisibility;

        public string SendToQBButtonVisibility
        {
            get { return m_sendToQBButtonVisibility; }
            set { Set(() => SendToQBButtonVisibility, ref m_sendToQBButtonVisibility, value); }
        }

        private DateConfig m_selectedDateFormat;

        public DateConfig SelectedDateFormat
        {
            get { return m_selectedDateFormat; }
            set
            {
                Set(() => SelectedDateFormat, ref m_selectedDateFormat, value);
                // Every assignment, the constructor's included, reads the stored user setting,
                // replaces only its DateFormat and writes it back.
                SaveDateFormat();
            }
        }

        private List<DateConfig> m_dateConfigurations;

        public List<DateConfig> DateConfigurations
        {
            get { return m_dateConfigurations; }
            // This plain setter raises no change notification; within this class it is assigned
            // only in the constructor.
            set { m_dateConfigurations = value; }
        }

        public UPSStoreViewModel() : base()
        {
            // The field is set directly, so the button starts hidden without a change
            // notification.
            m_sendToQBButtonVisibility = "Hidden";
            // This is a static property, so the history action applies to everything that uses
            // FileImportGridManager, not only to this instance.
            FileImportGridManager.HistoryAction = HistoryAction.UPSSTORE;
            DateConfigurations = StaticDataProvider.GetDateConfigurations();
            SelectedDateFormat = DateConfigurations.FirstOrDefault(x => x.Format == "MM/DD/YYYY");
            this.DateSettingsCancelledOrOpened += UPSStoreViewModel_DateSettingsCancelledOrOpened;

        }

        protected override void LoadEntities()
        {
            // The second sort replaces the first as the primary key, and LINQ's stable sort keeps
            // the name order among equal keys. The result is grouped by TxnOrList descending, with
            // names ascending inside each group.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.UPSEntities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
        }

        protected override void AddSteps()
        {
            Steps.Add(Resources.ImportStep1Title);
            Steps.Add(Resources.Import);
        }

        protected override void OnSyncStarted()
        {
            // The button is hidden before the base sync logic runs, and reappears only when the
            // date settings event fires again.
            this.SendToQBButtonVisibility = "Hidden";
            base.OnSyncStarted();
        }

        #region Private Methods

        private void SaveDateFormat()
        {
            ImportSetting importSetting = ImportConstantHelper.GetUserImportSetting();
            importSetting.DateFormat = m_selectedDateFormat.Format;
            ImportConstantHelper.SaveImportSetting(importSetting, null);
        }

        #endregion Private Methods

        public bool LoadFileData()
        {
            // The first default mapping for the selected entity becomes the active mapping, and
            // the first sheet of the file is always used.
            FieldMappingManager.SelectedMapping = Dalteren.transactions.UI.WinUI.Manager.DefaultMappingManager.GetUPSDefaultMappingWithCustomFields(Constants.ConvertToEntity(this.SelectedEntity.EntityName)).FirstOrDefault();
            SelectedSheetName = AllSheets[0];
            FieldMappingManager.LoadHeaders();
            FieldMappingManager.MatchHeadersWithCurrentFile();
            ErrorMessage = string.Empty;
            // Loading goes ahead when every mapped line has a matched file header or has a key
            // starting with "ImportCustomField". Because the test is "== false", a null
            // MappedHeaders skips the check. Example: Date is matched and Amount is unmatched and
            // not custom, so All returns false and an error is shown.
            if (FieldMappingManager.MappedHeaders?.All(x => x.Header != null || x.MappingLine?.Key?.StartsWith("ImportCustomField") == true) == false)
            {
                ErrorMessage = GetErrorMessage(FieldMappingManager.MappedHeaders);
                return false;
            }

            LoadFileDataStarted();
            return true;
        }

        private string GetErrorMessage(ObservableCollection<FieldMappingManager.MappedHeader> mappedHeaders)
        {
            // Collects the file header names of the required lines that found no match in the
            // current file.
            var result = mappedHeaders.Where(x => x.Header == null && x.MappingLine?.Key?.StartsWith("ImportCustomField") == false).ToList().Select(x => x.MappingLine.FileHeader).ToArray();
            // ["Date","Amount","Ref"] gives "Date, Amount and Ref". A single ["Date"] gives
            // "Date", since Take(0) is empty and no " and " is added.
            string fields = string.Join(", ", result.Take(result.Length - 1)) + (result.Length > 1 ? " and " : "") + result.LastOrDefault();
            // The plural is chosen by whether the joined text contains " and ". For example, this
            // gives "Date field is missing." against "Date and Ref fields are missing."
            return fields + " field" + (fields.Contains(" and ") ? "s are" : " is") + " missing." + " ont add these fields through Modify Import Setup option in Home Screen and do the upload again";
        }

        private void UPSStoreViewModel_DateSettingsCancelledOrOpened()
        {
            // Opening or cancelling the date settings reveals the send button that OnSyncStarted
            // hides.
            this.SendToQBButtonVisibility = "Visible";
        }
    }
}
