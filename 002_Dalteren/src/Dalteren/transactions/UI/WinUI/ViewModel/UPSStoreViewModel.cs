/*
 * Runs the UPS Store variant of the import screen on top of ImportViewModel. It supplies the UPS
 * entity list and a two-step wizard. It also keeps the chosen date format written to the user's
 * import settings. LoadFileData applies the default UPS field mapping to the selected entity,
 * reads the first sheet's headers and matches them to mapping lines. It stops with a readable
 * error when required columns are missing. The SendToQB button's visibility is held as a string,
 * hidden when a sync starts and shown when the date settings are cancelled or opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using ImportService.Helper;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class UPSStoreViewModel : ImportViewModel
    {
        private string m_errorMessage;
        private string m_sendToQBButtonVisibility;
        private DateConfig m_selectedDateFormat;
        private List<DateConfig> m_dateConfigurations;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UPSStoreViewModel()
        {
            // Assigned to the field directly, so no change notification is raised during
            // construction.
            m_sendToQBButtonVisibility = "Collapsed";
            FileImportGridManager.HistoryAction = HistoryAction.UPSSTORE;
            DateConfigurations = StaticDataProvider.GetDateConfigurations();
            // Picks the configuration whose format equals the default date format constant; going
            // through the property setter also saves it to the user settings.
            SelectedDateFormat = DateConfigurations.FirstOrDefault(x => x.Format == Constants.DATE_FORMAT);
            // When date settings are cancelled or opened, the SendToQB button is made visible
            // again.
            this.DateSettingsCancelledOrOpened += OnCancelDateFormatsAreNotSaved;
        }
        public string ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_errorMessage; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(() => ErrorMessage, ref m_errorMessage, value); }
        }

        public string SendToQBButtonVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_sendToQBButtonVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(() => SendToQBButtonVisibility, ref m_sendToQBButtonVisibility, value); }
        }

        public DateConfig SelectedDateFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_selectedDateFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Every assignment, including the one in the constructor, immediately persists the
                // format via SaveDateFormat.
                Set(() => SelectedDateFormat, ref m_selectedDateFormat, value);
                this.SaveDateFormat();
            }
        }

        public List<DateConfig> DateConfigurations
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_dateConfigurations; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_dateConfigurations = value; }
        }

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void LoadEntities()
        {
            // The later OrderByDescending becomes the primary key; because LINQ ordering is
            // stable, entities with equal TxnOrList keep their name order.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.UPSEntities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(x => x.TxnOrList));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AddSteps()
        {
            Steps.Add(Resources.ImportStep1Title);
            Steps.Add(Resources.Import);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSyncStarted()
        {
            // Hidden before the base class starts the sync.
            SendToQBButtonVisibility = "Collapsed";
            base.OnSyncStarted();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the current user import settings, replaces only the date format and saves them
        /// back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveDateFormat()
        {
            //Load current user settings
            ImportSetting userSetting = ImportConstantHelper.GetUserImportSetting();

            //Save date format
            userSetting.DateFormat = m_selectedDateFormat.Format;

            //Save import settings
            ImportConstantHelper.SaveImportSetting(userSetting);
        }

        /// <summary>
        /// Returns false with ErrorMessage set when required columns are missing; otherwise it
        /// starts loading the file data and returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoadFileData()
        {
            FieldMappingManager.SelectedMapping = Manager.DefaultMappingManager.GetUPSDefaultMappingWithCustomFields(
                Constants.ConvertToEntity(SelectedEntity.EntityName)).FirstOrDefault();

            // Always uses the first sheet, so AllSheets must hold at least one entry.
            SelectedSheetName = AllSheets[0];

            FieldMappingManager.LoadHeaders();
            FieldMappingManager.MatchHeadersWithCurrentFile();
            ErrorMessage = string.Empty;
            // A mapped header without a file header is allowed only when its mapping key starts
            // with "LineItem". If MappedHeaders is null, the comparison with false fails and
            // loading proceeds.
            if (FieldMappingManager.MappedHeaders?.All(x => x.Header != null || x.MappingLine?.Key?.StartsWith("LineItem") == true) == false)
            {
                ErrorMessage = GetErrorMessage(FieldMappingManager.MappedHeaders);
                return false;
            }
            LoadFileDataStarted();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetErrorMessage(ObservableCollection<FieldMappingManager.MappedHeader> mappedHeaders)
        {
            var required = mappedHeaders.Where(x => x.Header == null && x.MappingLine?.Key?.StartsWith("LineItem") == false).Select(x => x.MappingLine.FileHeader).ToArray();
            // Joins the missing headers with commas, for example Date, Amount, Tracking gives
            // "Date,Amount,Tracking"; a single header Date gives just "Date".
            var error = string.Join(",", required.Take(required.Length - 1)) + (required.Length > 1 ? "," : "") + required.LastOrDefault();
            // The comma decides the wording: "Date column is required for the conversion" versus
            // "Date,Amount columns are required for the conversion".
            return error + " " + (error.Contains(",") ? "columns are" : "column is") + " required for the conversion";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancelDateFormatsAreNotSaved()
        {
            SendToQBButtonVisibility = "Visible";
        }

        #endregion
    }
}
