/*
 * Drives the field-mapping step of an import: it reads the header row of the chosen file and
 * sheet, gathers every mapping configuration that applies to the selected entity, scores each one
 * by how many of its selected lines match a file header, and picks one.
 * MatchHeadersWithCurrentFile pairs each visible line of SelectedMapping with a file header to
 * fill MappedHeaders, which the view edits. GetCurrentMapping writes those edits back into a clone
 * of the selected mapping, and SaveMappingInStore stores that clone. The usual order is
 * LoadMapping (headers, then applicable mappings), then LoadMappingHeadersMatch to choose a
 * mapping, then OnSelectMapping to build the grid. Headers, ApplicableSavedMappings,
 * SelectedMapping and the SelectedMappingTemp snapshot are shared by all these steps, and busy
 * state is set when loading starts and cleared once a mapping is chosen.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ImportService.Helper;
using Newtonsoft.Json;
using Quartz;
using Quartz.Impl;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
namespace Dalteren.transactions.UI.WinUI.Manager
{
    /// <summary>
    /// Owned by an ImportViewModel, whose FilePath, SelectedSheetName, SelectedEntity and
    /// CurrentPage it reads. Collections are replaced rather than cleared, so each replacement is
    /// followed by an explicit RaisePropertyChanged to rebind the view.
    /// </summary>
    public class FieldMappingManager : ViewModelBaseEx
    {
        #region variables

        static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportViewModel));

        static string STATIC_HEADER_PREFIX = "";
        /// <summary>
        /// Replaces the file's own headers when GenerateHeaders is on; OnGenerateHeaders puts
        /// STATIC_HEADER_PREFIX in front of each entry.
        /// </summary>
        static string[] staticHeaders = "".Split(new char[] { ',' });

        ImportViewModel model;
      
        ObservableCollection<MappedHeader> m_applicableMappedHeaders = null;
        RadDesktopAlertManager manager = new RadDesktopAlertManager();
        MappingConfig m_selectedMapping = null;
        #endregion

        #region properties    

        /// <summary>
        /// Candidate mappings for the selected entity. LoadApplicableSavedMappings replaces the
        /// whole collection, and LoadMappingHeadersMatch scores every entry.
        /// </summary>
        public ObservableCollection<MappingConfig> ApplicableSavedMappings { get; set; }
        /// <summary>
        /// One entry per visible line of SelectedMapping, rebuilt by MatchHeadersWithCurrentFile;
        /// GetCurrentMapping reads the user's choices back from it.
        /// </summary>
        public ObservableCollection<MappedHeader> MappedHeaders { get; set; }       
		public ObservableCollection<FormulaType> AllFormulaTypes { get; set; }
        /// <summary>
        /// Both loaders put an entry with empty Data first, which GetCurrentMapping treats as "no
        /// column chosen" for a line.
        /// </summary>
        public ObservableCollection<FileData> Headers { get; set; }       
        /// <summary>
        /// When true, MatchHeadersWithCurrentFile leaves out lines that ImportantMappingService
        /// does not flag for the entity, and those lines end up unselected.
        /// </summary>
        public bool ShowOnlyImportantFields { get; set; }
        /// <summary>
        /// Chooses between static and file headers in OnGenerateHeaders. While it is true,
        /// MatchHeadersWithCurrentFile does not refresh SelectedMappingTemp, so the last match
        /// against real file headers is kept.
        /// </summary>
        public bool GenerateHeaders { get; set; }
        /// <summary>
        /// Reset to false on each SaveMappingInStore call and set to true only when saving under
        /// the built-in default or non-template name.
        /// </summary>
        public bool MappingChanged { get; set; }
        /// <summary>
        /// When true, GetApplicableSavedMappings also adds the IIF template mappings.
        /// </summary>
        public bool LoadIIF { get; set; }

        /// <summary>
        /// MvvmLight's Set raises PropertyChanged only when the value actually changes, which is
        /// why several callers also raise it explicitly after assigning.
        /// </summary>
        public MappingConfig SelectedMapping
        {
            get
            {
                return m_selectedMapping;
            }
            set
            {
                this.Set(() => this.SelectedMapping, ref m_selectedMapping, value);
            }
        }

        System.Windows.Visibility m_savedMappingsVisibility;
        /// <summary>
        /// Filled from the out value of GetApplicableSavedMappings.
        /// </summary>
        public System.Windows.Visibility SavedMappingsVisibility 
        {
            get
            {
                return m_savedMappingsVisibility;
            }
            set { 
                Set(()=> SavedMappingsVisibility, ref m_savedMappingsVisibility, value);
            }
        }
        #endregion


        /// <summary>
        /// AllFormulaTypes is a snapshot of StaticDataProvider.Formulas taken here; GetFormulaType
        /// only searches this snapshot.
        /// </summary>
        public FieldMappingManager(ImportViewModel model)
        {
            this.model = model;

            MappedHeaders = new ObservableCollection<MappedHeader>();
            m_applicableMappedHeaders = new ObservableCollection<MappedHeader>();
            AllFormulaTypes = new ObservableCollection<FormulaType>(StaticDataProvider.Instance.Formulas);
            Headers = new ObservableCollection<FileData>();
            ApplicableSavedMappings = new ObservableCollection<MappingConfig>();           
        }

        #region Private Methods
        /// <summary>
        /// Only asks for confirmation; the deletion itself runs in OnDelete when the dialog closes.
        /// </summary>
        public void OnDeleteMapping()
        {      
            RadWindow.Confirm(Resources.TemplateDeleteConfirmation, OnDelete);
        }

        /// <summary>
        /// True for any name other than the built-in default and non-template names, so the custom
        /// name and QBO-prefixed names also count as user-defined here.
        /// </summary>
        public bool IsUserDefinded(MappingConfig config)
        {
            if (config.Name != Constants.SAVED_MAPPING_DEFAULT && config.Name != Constants.SAVED_MAPPING_NON_TEMPLATE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first delegate runs in the background and the second runs after it. With
        /// GenerateHeaders on, Headers becomes an empty entry followed by the static headers.
        /// Otherwise the file headers are read again and the SelectedMappingTemp snapshot is
        /// restored. Either way, the completion step rescores all mappings, which assigns
        /// SelectedMapping again, and then rebuilds the grid.
        /// </summary>
        public void OnGenerateHeaders()
        {
            SetBusy(true);

            RunTaskInBackground(() =>
            {
                if (GenerateHeaders)
                {
                    Headers = new ObservableCollection<FileData>();
                    Headers.Add(new FileData { Data = "" });
                    for (int i = 0; i < staticHeaders.Length; i++)
                    {
                        string header = staticHeaders[i];

                        FileData csv = new FileData();
                        // Index counts from 0 at the first static header, even though that header
                        // is the second element of Headers after the empty entry.
                        csv.Index = i;
                        csv.Data = STATIC_HEADER_PREFIX + header;
                        Headers.Add(csv);
                    }

                    RaisePropertyChanged(() => Headers);
                }
                else
                {
                    LoadHeaders();
                    ReloadSelectedMapping();
                }
            }, () =>
            {
                LoadMappingHeadersMatch();
                OnSelectMapping();
                SetBusy(false);              
            });

        }

        /// <summary>
        /// SelectedMappingTemp stays null until MatchHeadersWithCurrentFile has run with
        /// GenerateHeaders off, and in that case nothing is restored.
        /// </summary>
        private void ReloadSelectedMapping()
        {

            if(SelectedMappingTemp!=null)
                SelectedMapping = SelectedMappingTemp;
        }


        /// <summary>
        /// DialogResult is a nullable bool, so only an explicit true goes ahead; a cancel or a
        /// dialog closed without an answer does nothing. After the store reports the delete,
        /// headers and mappings are reloaded in the background and rescored, so another mapping is
        /// selected. Only InvalidDataException is caught and logged.
        /// </summary>
        private void OnDelete(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                try
                {
                    MappingService.DeleteMappingConfig(SelectedMapping.Entity, SelectedMapping.Name, () =>
                    {
                        RunTaskInBackground(() => LoadMapping(), () => LoadMappingHeadersMatch());
                    });
                    MessengerInstance.Send<string, MainViewModel>(Resources.DeletedSuccessfully);
                }
                catch (InvalidDataException ex)
                {
                    LOG.Error(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Strips every whitespace character, including inner ones, so " Due Date " becomes
        /// "DueDate". Callers lowercase first, which makes "Due date" and "duedate" compare equal.
        /// Null or empty input is returned unchanged.
        /// </summary>
        string RemoveWhitespace(string input)
        {          
                if (string.IsNullOrEmpty(input))
                    return input;

                return new string(input.ToCharArray()
                           .Where(c => !Char.IsWhiteSpace(c))
                           .ToArray());            
        }

        /// <summary>
        /// For each line of SelectedMapping, builds a MappedHeader with the line, its tooltip, its
        /// formula and its inputs. It then looks for the first header whose lowercased,
        /// whitespace-free text equals the line's FileHeader or FileHeader2 in the same form.
        /// keyAdded records the keys that received a header. A second pass then sets every line's
        /// Selected from keyAdded, so hidden, unimportant and unmatched lines all become
        /// unselected.
        /// </summary>
        public void MatchHeadersWithCurrentFile()
        {           

            MappedHeaders = new ObservableCollection<MappedHeader>();

            Dictionary<string, bool> keyAdded = new Dictionary<string, bool>();

            if (SelectedMapping != null)
            {
                string config = SelectedMapping.Name;
                string entityName = SelectedMapping.Entity.ToString();
                foreach (var enitity in SelectedMapping.Lines)
                {
                    // Skipped lines are not added to MappedHeaders, and because their keys never
                    // reach keyAdded they are marked unselected below.
                    if (ShowOnlyImportantFields && !ImportantMappingService.IsImportant(entityName, enitity.Key))
                    {
                        continue;
                    }
                    if (enitity.HideImport)
                    {
                        continue;
                    }
                    MappedHeader mappedHeader = new MappedHeader();
                    mappedHeader.MappingLine = enitity;

                    //tooltip
                    var tooltip = WikiManager.GetToolTip(entityName, enitity.Key);
                    // MappingLine is the same object as the line in SelectedMapping, so the
                    // tooltip is written onto the selected mapping's own line.
                    mappedHeader.MappingLine.ToolTip = tooltip;

                    // A formula name with no match in AllFormulaTypes leaves CustomFunction null.
                    if (enitity.CustomFunction != null)
                        mappedHeader.CustomFunction = GetFormulaType(enitity.CustomFunction);

                    mappedHeader.Input1 = enitity.Input1;
                    mappedHeader.Input2 = enitity.Input2;
                    mappedHeader.Input3 = enitity.Input3;

                    foreach (FileData csv in Headers)
                    {
                        var fHeader1 = enitity.FileHeader;
                        var fHeader2 = enitity.FileHeader2;
                        var cHeader = csv.Data;
                        if (fHeader1 != null)
                            fHeader1 = RemoveWhitespace(fHeader1.ToLower());
                        if (fHeader2 != null)
                            fHeader2 = RemoveWhitespace(fHeader2.ToLower());
                        if (cHeader != null)
                            cHeader = RemoveWhitespace(cHeader.ToLower());
                        
                        if (csv != null && (cHeader == fHeader1 || cHeader == fHeader2))
                        {
                            // In a user-saved mapping, a line that was not selected stays unmapped
                            // even when a header matches. The built-in default, non-template and
                            // custom mappings may map any line that matches. Every branch breaks,
                            // so only the first matching header is used.
                            if (!enitity.Selected &&  config != Constants.SAVED_MAPPING_DEFAULT && config != Constants.SAVED_MAPPING_NON_TEMPLATE && config != Constants.SAVED_MAPPING_CUSTOM)
                            {
                                break;
                            }

                            mappedHeader.Header = csv;

                            // When an earlier line already used this key, this line still shows
                            // the header but the key is not added again; Dictionary.Add would
                            // throw on a duplicate.
                            if (keyAdded.ContainsKey(enitity.Key))
                            {
                                break;
                            }

                            keyAdded.Add(enitity.Key, true);

                            break;
                        }
                    }

                    MappedHeaders.Add(mappedHeader);
                }


                // Second pass: a line's Selected now means only "a header was matched for this key
                // in this run".
                foreach (var enitity in SelectedMapping.Lines)
                {
                    if (keyAdded.ContainsKey(enitity.Key))
                        enitity.Selected = true;
                    else
                        enitity.Selected = false;

                }

                // The snapshot is taken only from a match against real file headers.
                if (!GenerateHeaders)
                    SelectedMappingTemp = (MappingConfig)SelectedMapping.Clone();
            }
        }

        MappingConfig SelectedMappingTemp = null;
        /// <summary>
        /// Does nothing unless the import is on page 1. MappedHeaders is an auto-property that gets
        /// replaced, so the change must be raised explicitly afterwards.
        /// </summary>
        public void OnSelectMapping()
        {
            if (model.CurrentPage != 1)
                return;

            MatchHeadersWithCurrentFile();

            RaisePropertyChanged(() => MappedHeaders);
        }
    

        public void OnSaveMapping()
        {
            SaveMappingViewModel viewModel = new SaveMappingViewModel(model);
            viewModel.ShowDialog();

        }
     

        /// <summary>
        /// Works on SelectedMapping.Clone(). For each MappedHeader, it finds the cloned line with
        /// the same Key and the same Display, ignoring case and whitespace, and copies the chosen
        /// column, formula and inputs into it. For example, choosing "Amount" sets FileHeader to
        /// "Amount" and marks the line selected. Choosing the empty entry with no formula unselects
        /// the line. A formula selects the line even when no column is chosen. Cloned lines with no
        /// grid row keep their values.
        /// </summary>
        public MappingConfig GetCurrentMapping()
        {
            if (SelectedMapping == null)
                return null;

            MappingConfig mappingConfig = (MappingConfig)SelectedMapping.Clone();

            foreach (var header in MappedHeaders)
            {
                if (header == null)
                    continue;

              
                foreach (var line in mappingConfig.Lines)
                {
                    var hdisplay = header.MappingLine.Display;
                    var ldisplay = line.Display;

                    if (hdisplay != null)
                        hdisplay = RemoveWhitespace(hdisplay.ToLower());
                    if (ldisplay != null)
                        ldisplay = RemoveWhitespace(ldisplay.ToLower());


                    if (line.Key == header.MappingLine.Key && hdisplay == ldisplay)
                    {
                        if (header.Header != null && !string.IsNullOrEmpty(header.Header.Data))
                        {
                            line.FileHeader = header.Header.Data;
                            line.Selected = true;
                        }
                        else
                            line.Selected = false;

                        if (header.CustomFunction != null)
                        {
                            line.CustomFunction = header.CustomFunction.Name;
                            line.Selected = true;
                        }
                        else if (String.Empty == ldisplay)
                        {
                            line.Selected = false;
                        }

                        line.Input1 = header.Input1;
                        line.Input2 = header.Input2;
                        line.Input3 = header.Input3;

                        break;
                    }

                }
            }

            return mappingConfig;
        }

        /// <summary>
        /// A name equal to the custom name returns at once without saving. A null or default name
        /// saves under the default name, and the non-template name saves under itself; both set
        /// MappingChanged. Any other name is used as given. When the store reports completion, the
        /// callback copies the saved lines into the entry of ApplicableSavedMappings with the same
        /// name. Unless passiveSaving is set, it also announces success, reloads headers and
        /// mappings, and selects the mapping by name. Exceptions raised while building or
        /// submitting the mapping are logged, not rethrown.
        /// </summary>
        public void SaveMappingInStore(string MappingName, bool passiveSaving)
        {
          
            if (MappingName == Constants.SAVED_MAPPING_CUSTOM)
                return;

            try
            {

                MappingConfig savedMappingConfig = GetCurrentMapping();

                MappingChanged = false;

                if (MappingName == null || MappingName == Constants.SAVED_MAPPING_DEFAULT)
                {
                    savedMappingConfig.Name = Constants.SAVED_MAPPING_DEFAULT;
                    MappingChanged = true;
                }
                else if (MappingName == null || MappingName == Constants.SAVED_MAPPING_NON_TEMPLATE)
                {
                    savedMappingConfig.Name = Constants.SAVED_MAPPING_NON_TEMPLATE;
                    MappingChanged = true;
                }
                else if (MappingName == Constants.SAVED_MAPPING_CUSTOM)
                {
                    savedMappingConfig.Name = Constants.SAVED_MAPPING_CUSTOM;
                    MappingChanged = true;
                }
                else
                    savedMappingConfig.Name = MappingName;

                MappingService.CreateOrUpdateMappingConfig(savedMappingConfig, () =>
               {
                   if (ApplicableSavedMappings != null)
                   {
                       MappingConfig sameNameMapping = ApplicableSavedMappings.FirstOrDefault(x => x.Name == savedMappingConfig.Name);
                       if (sameNameMapping != null)
                           sameNameMapping.Lines = savedMappingConfig.Lines;

                   }

                   if (!passiveSaving)
                   {
                       MessengerInstance.Send<string, MainViewModel>(Resources.SavedSuccessfully);

                       //Reload saved mapping for the refression of the lines to from the database
                       RunTaskInBackground(() => LoadMapping(), () =>
                       {
                           ExecuteForUI(() =>
                           {

                               // FirstOrDefault gives null when no reloaded mapping has this name,
                               // which leaves nothing selected.
                               SelectedMapping = ApplicableSavedMappings.FirstOrDefault(x => x.Name == MappingName);

                               RaisePropertyChanged(() => SelectedMapping);

                           });

                           // Clears the busy state that LoadMapping set at the start of the
                           // reload.
                           SetBusy(false);
                       });
                   }
               });

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

     

        /// <summary>
        /// Scores every candidate with GetMappingScore and sorts them, highest first. List.Sort is
        /// not stable, so candidates with equal scores may come out in any order. With no
        /// candidates, it clears busy and returns without changing SelectedMapping. If the top two
        /// scores tie and the top mapping's name starts with the QBO prefix, the second one wins.
        /// For example, QBO-named at 5 and A at 5 selects A. GetBestFileMapping may still replace
        /// that choice.
        /// </summary>
        public void LoadMappingHeadersMatch()
        {
            List<ScoreHolder> scoreList = new List<ScoreHolder>();

            foreach (MappingConfig config in ApplicableSavedMappings)
            {
                int score = GetMappingScore(config);

                ScoreHolder tempScore = new ScoreHolder();
                tempScore.Score = score;
                tempScore.Mapping = config;

                scoreList.Add(tempScore);
            }

            scoreList.Sort(new ScoreSorter());

            if (scoreList.Count == 0)
            {
                SetBusy(false);

                return;
            }

            ScoreHolder topScorer = scoreList[0];
            ScoreHolder nextScorer = null;

            ExecuteForUI(() =>
            {

                if (scoreList.Count > 1)
                    nextScorer = scoreList[1];
                if (nextScorer == null)
                {
                    SelectedMapping = topScorer.Mapping;
                }
                else
                {
                   
                    //if next score is equal and the top mapping is a QBO one then take next one
                    if (nextScorer.Score == topScorer.Score && topScorer.Mapping.Name.StartsWith(Constants.SAVED_MAPPING_QBO))
                    {
                        SelectedMapping = nextScorer.Mapping;
                    }
                    else
                    {
                        SelectedMapping = topScorer.Mapping;
                    }
                }
                // Overrides the choice above when a non-QBD, non-QBO mapping fails the BankFeedID
                // check.
                SelectedMapping = GetBestFileMapping(SelectedMapping,scoreList,0);
           

                RaisePropertyChanged(() => SelectedMapping);
               
            });

            SetBusy(false);
        }

        /// <summary>
        /// Mappings whose SourceSystem is QBD or QBO are returned unchanged. Any other mapping is
        /// accepted only if its BankFeedID line has a FileHeader exactly equal to some header's
        /// Data; this check is case-sensitive and does not normalize whitespace. Otherwise it tries
        /// scoreList[index], then index+1, and so on, and falls back to the top scorer when the
        /// list is used up. Trace: [A fails, B is QBD], starting from A with index 0, tries A again
        /// at index 1, then B at index 2, and returns B.
        /// </summary>
        MappingConfig GetBestFileMapping(MappingConfig selectedMapping,List<ScoreHolder> scoreList,int index)
        {
            if (selectedMapping.SourceSystem != Constants.SAVED_MAPPING_QBD && selectedMapping.SourceSystem != Constants.SAVED_MAPPING_QBO)
            {
                var line = selectedMapping.Lines.Where(x => x.Key == "BankFeedID").FirstOrDefault();

                if (line != null && Headers.Where(x => x.Data == line.FileHeader).FirstOrDefault() != null)
                    return selectedMapping;

                if (index >= scoreList.Count)
                    return scoreList[0].Mapping;
                return GetBestFileMapping(scoreList[index].Mapping, scoreList, index + 1);
            }

            return selectedMapping;
        }

        /// <summary>
        /// Sets busy without clearing it. LoadMappingHeadersMatch, or the caller's completion step,
        /// clears it later.
        /// </summary>
        public void LoadMapping()
        {
            SetBusy(true);

            LoadHeaders();

            LoadApplicableSavedMappings();
        }

        /// <summary>
        /// Without a file path or sheet it returns and keeps the current Headers. Entity is set
        /// only when one is selected, and SheetNumber falls back to 0 when the sheet has no Index.
        /// The parser is created outside the try, so errors there propagate. Read errors are logged
        /// after Headers has already been replaced, so Headers may hold only some of the headers.
        /// Headers that are null or whitespace-only are dropped. The rest are trimmed at both ends,
        /// which keeps inner spaces.
        /// </summary>
        public void LoadHeaders()
        {
            FileParserRequest fbr = new FileParserRequest();

            if (model.FilePath == null || model.SelectedSheetName == null)
                return;

            if (model.SelectedEntity != null)
            {
                fbr.Entity = Constants.ConvertToEntity(model.SelectedEntity.EntityName);
            }

           
            fbr.Path = model.FilePath;
            fbr.SheetName = model.SelectedSheetName.Data;
            fbr.SheetNumber = model.SelectedSheetName.Index ?? 0;

            IFileParser fileParser = FileParserFactory.GetParser(fbr);
            try
            {
                Headers = new ObservableCollection<FileData>();

                FileData empty = new FileData();
                empty.Data = "";

              
                Headers.Add(empty);

                foreach (var header in fileParser.GetHeaders(fbr))
                {
                    if (header.Data  != null && RemoveWhitespace(header.Data).Length > 0)
                    {
                        header.Data = header.Data.Trim();

                        Headers.Add(header);
                    }
                }

                RaisePropertyChanged(() => Headers);
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Reloads only when an entity is selected and requestedEntity is either absent or equal to
        /// that entity, so a request for another entity is ignored.
        /// </summary>
        public void LoadApplicableSavedMappings(EntityMapping requestedEntity = null)
        {
            try
            {
                
                if (model.SelectedEntity != null )
                {
                    if (requestedEntity == null || requestedEntity == model.SelectedEntity)
                    {
                        Visibility savedMappingsVisibility;
                        ApplicableSavedMappings = GetApplicableSavedMappings(model.SelectedEntity.EntityName, LoadIIF, out savedMappingsVisibility);
                        RaisePropertyChanged(() => ApplicableSavedMappings);
                        SavedMappingsVisibility = savedMappingsVisibility;
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Builds the list in this order: country templates (with custom fields when enabled), QBO
        /// templates when migration is on, IIF templates when loadIIF is set, a multi-column
        /// mapping derived from the first template when enabled, and then user mappings.
        /// QBO-sourced user mappings are dropped unless migration is on. The section is Visible
        /// only when user mappings exist and QBO migration is off. An exception before the final
        /// copy is logged, and the method returns an empty collection with Collapsed.
        /// </summary>
        public static ObservableCollection<MappingConfig> GetApplicableSavedMappings(string entityName, bool loadIIF, out Visibility savedMappingsVisibility)
        {
            ObservableCollection<MappingConfig> configs = new ObservableCollection<MappingConfig>();
            savedMappingsVisibility = Visibility.Collapsed;
            try
            {
                if (!string.IsNullOrEmpty(entityName))
                {
                    EntityType entity = Constants.ConvertToEntity(entityName);
                    var setting = ImportConstantHelper.GetUserImportSetting();
                    var customFieldEnable = setting.EnableCustomFields;
                    List<MappingConfig> template_mappings = customFieldEnable
                        ? DefaultMappingManager.GetDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, entity)
                        : DefaultMappingManager.GetDefaultMapping(QBService.QBSessionManager.Country, entity);
                    //Get QBO Template if EnableQBOMigration is enable
                    if(setting.EnableQBOMigration)
                    {
                        var qboMapping = customFieldEnable
                            ? DefaultMappingManager.GetQBODefaultMappingWithCustomFields(
                                QBService.QBSessionManager.Country, entity)
                            : DefaultMappingManager.GetQBODefaultMapping(QBService.QBSessionManager.Country, entity);
                        template_mappings.AddRange(qboMapping);
                    }
                    if (loadIIF)
                    {
                        List<MappingConfig> iif_mappings = customFieldEnable
                            ? DefaultMappingManager.GetIIFDefaultMappingWithCustomFields(QBService.QBSessionManager.Country,
                                entity)
                            : DefaultMappingManager.GetIIFDefaultMapping(QBService.QBSessionManager.Country, entity);
                        template_mappings.AddRange(iif_mappings);
                    }
                    if (setting.EnableColumnBasedMultiLineMapping)
                    {
                        // Indexing [0] needs at least one template; an empty list throws, and the
                        // catch below handles it.
                        var multiMapping = MappingFactory.GetMultiColumnMappingByColumns(entity, template_mappings[0], setting);
                        if (multiMapping != null) template_mappings.Add(multiMapping);
                    }
                    List<MappingConfig> mappingConfigs = MappingFactory.GetUserMapping(QBService.QBSessionManager.Country, entity);
                    if(!setting.EnableQBOMigration)
                    mappingConfigs = mappingConfigs.Where(x => x.SourceSystem != Constants.SAVED_MAPPING_QBO).ToList();
                    if (mappingConfigs != null)
                    {
                        if (customFieldEnable)
                        {
                            // Custom-field keys come from the first template only; Dictionary.Add
                            // throws if that template repeats a key.
                            var cfKeys = new Dictionary<string, string>();
                            var templateLines = template_mappings[0];
                            templateLines.Lines?.ForEach(cfmappingLine =>
                            {
                                if (cfmappingLine.Key.IndexOf(Constants.CustomFieldLabel) > -1)
                                {
                                    var key = cfmappingLine.Key;
                                    cfKeys.Add(key, cfmappingLine.FileHeader);
                                }
                            });
                            mappingConfigs?.ForEach(mappingConfig =>
                            {
                                foreach (var entry in cfKeys)
                                {
                                    List<MappingLine> toAdd = new List<MappingLine>();
                                    if (!mappingConfig.Lines.Where(u => u.Key == entry.Key).Any())
                                    {
                                        // Each user mapping missing a custom-field key gets a new
                                        // line for it, using the template's FileHeader as the
                                        // default column.
                                        toAdd.Add(new MappingLine(entry.Key, entry.Value));
                                    }
                                    if (toAdd.Count > 0)
                                        mappingConfig.Lines.AddRange(toAdd);
                                }
                            });
                        }
                        // User mappings come after all the templates.
                        template_mappings = template_mappings.Concat(mappingConfigs).ToList();
                    }
                    


                    // Runs after merging, so templates and user mappings alike have their hidden
                    // lines shown.
                    EnableHiddenMappings(entity, template_mappings);

					foreach (var mapping in template_mappings)
                        configs.Add(mapping);

                    if (mappingConfigs != null && mappingConfigs.Count > 0 && !setting.EnableQBOMigration)
                        savedMappingsVisibility = Visibility.Visible;
                    else
                        savedMappingsVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return configs;
        }

        /// <summary>
        /// Counts the selected lines whose FileHeader or FileHeader2 exactly equals some header's
        /// Data, and each line counts at most once. Unlike the grid match, this comparison is case-
        /// and whitespace-sensitive. Example: selected lines Date, Amount and Memo against headers
        /// Date and Amount score 2.
        /// </summary>
        int GetMappingScore(MappingConfig mappingConfig)
        {
            int counter = 0;

            foreach (var line in mappingConfig.Lines)
            {
                foreach (var header in Headers)
                {
                    if (header != null && line.Selected)
                        if (line.FileHeader == header.Data || line.FileHeader2 == header.Data)
                        {
                            counter++;
                            break;
                        }

                }
            }

            return counter;
        }

        /// <summary>
        /// Linear search that returns the first formula with exactly this name, or null.
        /// </summary>
        FormulaType GetFormulaType(string name)
        {
            foreach (var ft in AllFormulaTypes)
                if (ft.Name == name)
                    return ft;
            return null;
        }

        /// <summary>
        /// Acts only for Sale and Purchase. It shows the discount lines when a default discount
        /// item is set, the shipping line when a default shipping item is set, and the
        /// handling-charge line when a default handling item is set. It only clears HideImport and
        /// never sets it, and other entity types are left unchanged.
        /// </summary>
        public static void EnableHiddenMappings(EntityType entityType, List<MappingConfig> configs)
        {
            var setting = ImportConstantHelper.GetUserImportSetting();
            if (configs == null) return;
            switch (entityType)
            {
                case EntityType.Sale:
                case EntityType.Purchase:
                    {
                        foreach (var config in configs)
                        {
                            foreach (var mappingLine in config.Lines)
                            {
                                if (mappingLine.Key == Constants.DISCOUNT_PERCENT &&
                                    !string.IsNullOrEmpty(setting.DefaultDiscountItem))
                                    mappingLine.HideImport = false;
                                else if (mappingLine.Key == Constants.DISCOUNT_VALUE &&
                                         !string.IsNullOrEmpty(setting.DefaultDiscountItem))
                                    mappingLine.HideImport = false;
                                else if (mappingLine.Key == Constants.SHIPPING_COST &&
                                         !string.IsNullOrEmpty(setting.DefaultShippingItem))
                                    mappingLine.HideImport = false;
                                else if (mappingLine.Key == Constants.HANDLING_CHARGE &&
                                         !string.IsNullOrEmpty(setting.DefaultHandlingChargeItem))
                                    mappingLine.HideImport = false;
                            }
                        }
                        break;
                    }
            }
        }

        #region private Classes
        /// <summary>
        /// Pairs a candidate mapping with its GetMappingScore result for sorting.
        /// </summary>
        class ScoreHolder
        {
            public int Score { get; set; }
            public MappingConfig Mapping { get; set; }
        }

        class ScoreSorter : IComparer<ScoreHolder>
        {
            /// <summary>
            /// Compares c2 to c1 so that higher scores sort first; a score of 7 comes before 3.
            /// </summary>
            public int Compare(ScoreHolder c1, ScoreHolder c2)
            {
                return c2.Score.CompareTo(c1.Score);
            }
        }

        /// <summary>
        /// One row of the mapping grid. A null Header means no file column matched the line.
        /// </summary>
        public class MappedHeader
        {
            public FileData Header { get; set; }

            public MappingLine MappingLine { get; set; }

            public FormulaType CustomFunction { get; set; }

            public string Input1 { get; set; }
            public string Input2 { get; set; }
            public string Input3 { get; set; }
        }
        #endregion
    }
}
