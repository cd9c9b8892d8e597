/*
 * Works out which saved column mapping fits an imported file and pairs each mapping line with one
 * of the file's column headers. Loading reads the file's headers through a parser and builds the
 * list of default, optional built-in and user mappings for the selected entity. Scoring then picks
 * the mapping whose selected lines match the most headers. Matching turns that mapping's lines
 * into MappedHeader rows for the UI, and GetCurrentMapping copies the user's edits in those rows
 * into a clone that SaveMappingInStore stores. Headers must be loaded before scoring or matching,
 * because both read them.
 */
using GalaSoft.MvvmLight.Ioc;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using ImportService.Helper;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    /// <summary>
    /// Holds a reference to one ImportViewModel, whose FilePath, SelectedSheetName, SelectedEntity
    /// and CurrentPage control what gets loaded and when matching runs.
    /// </summary>
    public class FieldMappingManager : ViewModelBaseEx
    {
        /// <summary>
        /// This logger is static and shared by every instance, so the static
        /// GetApplicableSavedMappings logs through it as well.
        /// </summary>
        static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportViewModel));
        private ObservableCollection<MappedHeader> m_applicableMappedHeaders;
        private RadDesktopAlertManager manager;
        private MappingConfig m_selectedMapping;
        /// <summary>
        /// Backing field for SavedMappingsVisibility, which LoadApplicableSavedMappings sets from
        /// the out value of GetApplicableSavedMappings.
        /// </summary>
        private Visibility m_savedMappingsVisibility;
        private ImportViewModel model;

        /// <summary>
        /// LoadApplicableSavedMappings replaces this whole collection rather than changing its
        /// items, so it raises PropertyChanged for bindings to pick up the new instance.
        /// </summary>
        public ObservableCollection<MappingConfig> ApplicableSavedMappings { get; set; }
        /// <summary>
        /// MatchHeadersWithCurrentFile rebuilds this with one row per mapping line that passes its
        /// filters; GetCurrentMapping reads the rows back when saving.
        /// </summary>
        public ObservableCollection<MappedHeader> MappedHeaders { get; set; }
        /// <summary>
        /// Copied once from StaticDataProvider at construction; GetFormulaType looks up a line's
        /// CustomFunction name in this collection.
        /// </summary>
        public ObservableCollection<FormulaType> AllFormulaTypes { get; set; }
        /// <summary>
        /// When LoadHeaders or OnGenerateHeaders builds this list, its first entry is a FileData
        /// with empty Data. GetCurrentMapping treats a row bound to that entry as unmapped.
        /// </summary>
        public ObservableCollection<FileData> Headers { get; set; }
        /// <summary>
        /// When true, MatchHeadersWithCurrentFile skips every line that ImportantMappingService
        /// does not report as important for the entity.
        /// </summary>
        public bool ShowOnlyImportantFields { get; set; } = false;
        /// <summary>
        /// When true, OnGenerateHeaders fills Headers with synthetic names, and matching does not
        /// refresh the SelectedMappingTemp snapshot.
        /// </summary>
        public bool GenerateHeaders { get; set; } = false;
        /// <summary>
        /// SaveMappingInStore resets this to false on every save. It sets it back to true only when
        /// a reserved name is stored under its custom counterpart.
        /// </summary>
        public bool MappingChanged { get; set; } = false;
        /// <summary>
        /// Passed to GetApplicableSavedMappings to decide whether the IIF default mappings are
        /// added to the list.
        /// </summary>
        public bool LoadIIF { get; set; } = false;
        public MappingConfig SelectedMapping
        {
            get { return m_selectedMapping; }
            set { Set(() => SelectedMapping, ref m_selectedMapping, value); }
        }

        public Visibility SavedMappingsVisibility
        {
            get { return m_savedMappingsVisibility; }
            set { Set(() => SavedMappingsVisibility, ref m_savedMappingsVisibility, value); }
        }

        /// <summary>
        /// Every collection starts empty, so the loops in scoring and matching, and any bindings,
        /// work before anything has been loaded.
        /// </summary>
        public FieldMappingManager(ImportViewModel model)
        {
            manager = new RadDesktopAlertManager();
            this.model = model;
            MappedHeaders = new ObservableCollection<MappedHeader>();
            m_applicableMappedHeaders = new ObservableCollection<MappedHeader>();
            AllFormulaTypes = new ObservableCollection<FormulaType>(StaticDataProvider.Instance.Formulas);
            Headers = new ObservableCollection<FileData>();
            ApplicableSavedMappings = new ObservableCollection<MappingConfig>();
        }

        /// <summary>
        /// Only asks for confirmation; OnDelete runs when the dialog closes, and the deletion
        /// happens there.
        /// </summary>
        public void OnDeleteMapping()
        {
            Telerik.Windows.Controls.RadWindow.Confirm(Dalteren.transactions.UI.WinUI.Properties.Resources.TemplateDeleteConfirmation, OnDelete);
        }

        /// <summary>
        /// Returns false only for the two reserved names checked here. Any other name, including
        /// the built-in IIF and RESERVED_MAPPING_QBO names, counts as user-defined.
        /// </summary>
        public bool IsUserDefinded(MappingConfig config)
        {
            if (config.Name != MappingConstants.RESERVED_MAPPING_QB && config.Name != MappingConstants.RESERVED_MAPPING_NETSUITE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first delegate runs in the background and the second runs after it finishes. The
        /// busy flag is cleared only in that completion step.
        /// </summary>
        public void OnGenerateHeaders()
        {
            SetBusy(true);
            RunTaskInBackground(() =>
            {
                if (GenerateHeaders)
                {
                    // Replaces the collection instead of clearing it, which is why PropertyChanged
                    // is raised afterwards.
                    Headers = new ObservableCollection<FileData>();
                    Headers.Add(new FileData { Data = string.Empty });
                    // staticHeaders holds 35 column letters, A through AI. The first one becomes
                    // "TestHeader_A" with Index 0, and the leading placeholder keeps its default
                    // Index.
                    for (int i = 0; i < staticHeaders.Length; i++)
                    {
                        string header = staticHeaders[i];
                        FileData fileData = new FileData();
                        fileData.Index = i;
                        fileData.Data = STATIC_HEADER_PREFIX + header;

                        Headers.Add(fileData);
                    }
                    RaisePropertyChanged(() => Headers);
                }
                else
                {
                    // Switching back reloads the file's real headers and restores the mapping
                    // snapshot taken at the last match with real headers.
                    LoadHeaders();
                    ReloadSelectedMapping();
                }
            },
            () =>
            {
                // LoadMappingHeadersMatch may pick a different SelectedMapping. OnSelectMapping
                // then rebuilds MappedHeaders against whichever Headers are now current.
                LoadMappingHeadersMatch();
                OnSelectMapping();
                SetBusy(false);
            });
        }

        /// <summary>
        /// A null snapshot means no match with real headers has run yet, so the current selection
        /// is kept.
        /// </summary>
        private void ReloadSelectedMapping()
        {
            if (SelectedMappingTemp != null)
            {

                SelectedMapping = SelectedMappingTemp;
            }
        }

        private static string STATIC_HEADER_PREFIX = "TestHeader_";
        private static string[] staticHeaders = "A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z,AA,AB,AC,AD,AE,AF,AG,AH,AI".Split(',');

        /// <summary>
        /// DialogResult is a nullable bool, so only an explicit confirmation deletes. Closing the
        /// dialog any other way does nothing.
        /// </summary>
        private void OnDelete(object sender, Telerik.Windows.Controls.WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                try
                {
                    // The callback reloads headers and mappings in the background and then reruns
                    // best-match selection. LoadMappingHeadersMatch also clears the busy flag that
                    // LoadMapping set.
                    MappingService.DeleteMappingConfig(SelectedMapping.Entity, SelectedMapping.Name, () =>
                    {
                        RunTaskInBackground(
                            () =>
                            {
                                LoadMapping();
                            },
                        LoadMappingHeadersMatch);
                    });

                    // Sent as soon as DeleteMappingConfig returns, without waiting for its
                    // callback. Only InvalidDataException is caught here, so other exceptions
                    // propagate to the caller.
                    MessengerInstance.Send<string, MainViewModel>(transactions.UI.WinUI.Properties.Resources.DeletedSuccessfully);
                }
                catch (System.IO.InvalidDataException ex)
                {
                    LOG.Error(ex);
                }
            }
        }


        /// <summary>
        /// Strips every whitespace character, including inner ones, not just those at the ends. For
        /// example, "Ref No " becomes "RefNo". A null or empty input is returned as it is.
        /// </summary>
        private string RemoveWhitespace(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                return new string(input.ToCharArray()
                    .Where(c => !Char.IsWhiteSpace(c))
                    .ToArray());
            }
            return input;
        }

        /// <summary>
        /// Builds one MappedHeader for each line of SelectedMapping that survives the filters. Each
        /// row is bound to the first file header whose lowercased, whitespace-free text equals the
        /// line's FileHeader or FileHeader2. Afterwards each line's Selected flag is recomputed
        /// from which keys got a header. With no selected mapping, the result is an empty
        /// MappedHeaders.
        /// </summary>
        public void MatchHeadersWithCurrentFile()
        {
            MappedHeaders = new ObservableCollection<MappedHeader>();
            // Records the keys of the lines that were bound to a header; the second loop uses it
            // to set Selected on every line.
            var markSelectedAsTrue = new Dictionary<string, bool>();

            if (SelectedMapping != null)
            {
                string mappingName = SelectedMapping.Name;

                string importantEntityType;
                var entity = SelectedMapping.Entity;
                importantEntityType = entity.ToString();

                foreach (var mapping in SelectedMapping.Lines)
                {
                    if (ShowOnlyImportantFields)
                    {
                        if (!ImportantMappingService.IsImportant(importantEntityType, mapping.Key))
                        {
                            continue;
                        }
                    }

                    // Hidden lines never get a row; EnableHiddenMappings can clear this flag for
                    // some sales lines.
                    if (mapping.HideImport)
                    {
                        continue;
                    }

                    MappedHeader mappedHeader = new MappedHeader();
                    // The row holds the same MappingLine object as SelectedMapping, so the tooltip
                    // assignment also changes the selected mapping's line.
                    mappedHeader.MappingLine = mapping;
                    mappedHeader.MappingLine.ToolTip = WikiManager.GetToolTip(importantEntityType, mapping.Key);

                    // A name that is not among AllFormulaTypes resolves to null, and the row then
                    // shows no formula.
                    if (mapping.CustomFunction != null)
                    {
                        mappedHeader.CustomFunction = GetFormulaType(mapping.CustomFunction);
                    }

                    mappedHeader.Input1 = mapping.Input1;
                    mappedHeader.Input2 = mapping.Input2;
                    mappedHeader.Input3 = mapping.Input3;

                    foreach (var fileHeader in Headers)
                    {
                        // Both sides are lowercased and stripped of whitespace before comparing.
                        // For example, a mapping header "Ref No" and a file column "REF NO" both
                        // become "refno" and match.
                        string key = mapping.FileHeader;
                        string mFileHeader = mapping.FileHeader2;
                        string fHeader = fileHeader.Data;

                        if (key != null)
                            key = RemoveWhitespace(key.ToLower());
                        if (mFileHeader != null)
                            mFileHeader = RemoveWhitespace(mFileHeader.ToLower());
                        if (fHeader != null)
                            fHeader = RemoveWhitespace(fHeader.ToLower());
                        if (fileHeader != null)
                        {
                            if (fHeader == key || fHeader == mFileHeader)
                            {
                                // For a user mapping, a line that was not already Selected stops
                                // at its first name match and stays unbound. Lines of the reserved
                                // QB and NETSUITE mappings and the built-in IIF mapping bind
                                // whenever the names match.
                                if (!mapping.Selected && mappingName != MappingConstants.RESERVED_MAPPING_QB
                                    && mappingName != MappingConstants.RESERVED_MAPPING_NETSUITE
                                    && mappingName != MappingConstants.BUILT_IN_IIF_MAPPING)
                                {
                                    break;
                                }
                                mappedHeader.Header = fileHeader;
                                // When two lines share a Key, both rows can get a header, but the
                                // key is recorded only once because Dictionary.Add would throw on
                                // a duplicate.
                                if (markSelectedAsTrue.ContainsKey(mapping.Key))
                                    break;

                                markSelectedAsTrue.Add(mapping.Key, true);
                                break;
                            }
                        }
                    }

                    MappedHeaders.Add(mappedHeader);
                }

                // Every line's Selected flag is overwritten here. Lines skipped by the filters
                // above end up false unless another line with the same Key was bound.
                foreach (var mapping in SelectedMapping.Lines)
                {
                    if (markSelectedAsTrue.ContainsKey(mapping.Key))
                    {
                        mapping.Selected = true;
                    }
                    else
                    {
                        mapping.Selected = false;
                    }
                }


                // Generated headers do not update the snapshot, so switching GenerateHeaders off
                // can restore the mapping as it was matched against the real file.
                if (!GenerateHeaders)
                {
                    SelectedMappingTemp = (MappingConfig)SelectedMapping.Clone();
                }
            }
        }

        private MappingConfig SelectedMappingTemp;


        /// <summary>
        /// fills mappedHeaders (List of MappingHeader) with all the MappingLines from the selected saved Mapping.
        /// </summary>
        public void OnSelectMapping()
        {
            // Outside the upload page this returns at once and leaves MappedHeaders as they were.
            if (model.CurrentPage != (int)FileUploadPage.UploadSourceFile)
            {
                return;
            }

            MatchHeadersWithCurrentFile();
            RaisePropertyChanged(() => MappedHeaders);
        }

        /// <summary>
        /// The local variable shadows the field; the dialog receives the owning ImportViewModel.
        /// </summary>
        public void OnSaveMapping()
        {
            SaveMappingViewModel model = new SaveMappingViewModel(this.model);
            model.ShowDialog();
        }
        /// <summary>
        /// Pairs each row with the first cloned line that has the same Key and the same Display
        /// after lowercasing and removing whitespace. It then copies the row's header, formula and
        /// inputs onto that line. Returns null when no mapping is selected.
        /// </summary>
        public MappingConfig GetCurrentMapping()
        {
            if (SelectedMapping == null)
            {
                return null;
            }

            MappingConfig mappingConfig = (MappingConfig)SelectedMapping.Clone();

            foreach (var mappedHeader in MappedHeaders)
            {
                if (mappedHeader != null)
                {
                    foreach (var mappingLine in mappingConfig.Lines)
                    {
                        string displayKey = mappedHeader.MappingLine.Display;
                        string displayValue = mappingLine.Display;

                        if (displayKey != null)
                            displayKey = RemoveWhitespace(displayKey.ToLower());
                        if (displayValue != null)
                            displayValue = RemoveWhitespace(displayValue.ToLower());

                        if (mappingLine.Key == mappedHeader.MappingLine.Key && displayKey == displayValue)
                        {
                            // A row bound to nothing, or to the empty placeholder header,
                            // deselects the line and keeps its previous FileHeader.
                            if (mappedHeader.Header != null && !string.IsNullOrEmpty(mappedHeader.Header.Data))
                            {
                                mappingLine.FileHeader = mappedHeader.Header.Data;
                                mappingLine.Selected = true;
                            }
                            else
                            {
                                mappingLine.Selected = false;
                            }

                            // A formula selects the line even when no header is bound. For
                            // example, an empty header with a CustomFunction still gives Selected
                            // = true.
                            if (mappedHeader.CustomFunction != null)
                            {
                                mappingLine.CustomFunction = mappedHeader.CustomFunction.Name;
                                mappingLine.Selected = true;
                            }
                            else if ("" == displayValue)
                            {
                                //Why would someone need a value mapped, when they are NOT supplying
                                //a function that can supply that value.
                                mappingLine.Selected = false;
                            }

                            // Inputs are copied whether or not the line ended up selected.
                            mappingLine.Input1 = mappedHeader.Input1;
                            mappingLine.Input2 = mappedHeader.Input2;
                            mappingLine.Input3 = mappedHeader.Input3;

                            // Stops after the first matching line, so each row updates at most one
                            // line of the clone.
                            break;
                        }

                    }
                }
            }

            return mappingConfig;
        }

        /// <summary>
        /// The reserved NETSUITE name is never stored. The reserved QB, built-in IIF and QBO names
        /// are stored under their matching _CUSTOM constants, and passiveSaving skips the message,
        /// reload and reselection.
        /// </summary>
        public void SaveMappingInStore(string MappingName, bool passiveSaving)
        {
            if (MappingName == MappingConstants.RESERVED_MAPPING_NETSUITE)
            {
                return;
            }
            try
            {
                // If no mapping is selected this is null, and the Name assignment below throws
                // into the catch, which only logs.
                var savedMappingConfig = GetCurrentMapping();

                MappingChanged = false;

                // A null name is caught by this first branch, so it is stored under
                // RESERVED_MAPPING_QB_CUSTOM.
                if (MappingName == null || MappingName == MappingConstants.RESERVED_MAPPING_QB)
                {
                    savedMappingConfig.Name = MappingConstants.RESERVED_MAPPING_QB_CUSTOM;
                    MappingChanged = true;
                }
                else if (MappingName == null || MappingName == MappingConstants.BUILT_IN_IIF_MAPPING)
                {
                    savedMappingConfig.Name = MappingConstants.BUILT_IN_IIF_MAPPING_CUSTOM;
                    MappingChanged = true;
                }
                else if (MappingName == MappingConstants.RESERVED_MAPPING_QBO)
                {
                    savedMappingConfig.Name = MappingConstants.RESERVED_MAPPING_QBO_CUSTOM;
                    MappingChanged = true;
                }
                else
                {
                    savedMappingConfig.Name = MappingName;
                }


                // The callback copies the saved lines onto any listed mapping with the same name,
                // so the list reflects the save before any reload happens.
                MappingService.CreateOrUpdateMappingConfig(savedMappingConfig, () =>
                {

                    if (ApplicableSavedMappings != null)
                    {
                        var sameNameMapping = ApplicableSavedMappings.FirstOrDefault(x => x.Name == savedMappingConfig.Name);
                        if (sameNameMapping != null)
                        {
                            sameNameMapping.Lines = savedMappingConfig.Lines;
                        }
                    }



                    if (!passiveSaving)
                    {
                        this.MessengerInstance.Send<string, MainViewModel>(transactions.UI.WinUI.Properties.Resources.SavedSuccessfully);
                        // LoadMapping turns the busy flag on, and this completion turns it off
                        // after reselecting the mapping by its stored name.
                        this.RunTaskInBackground(this.LoadMapping, () =>
                        {
                            ExecuteForUI(() =>
                            {
                                // The reselect looks up the name the template was saved under,
                                // savedMappingConfig.Name.
                                this.SelectedMapping = this.ApplicableSavedMappings.FirstOrDefault(x => x.Name == savedMappingConfig.Name);
                                this.RaisePropertyChanged(() => this.SelectedMapping);
                            });

                            this.SetBusy(false);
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
        /// Sets busy but never clears it; every caller shown here clears it later, either in a
        /// completion step or through LoadMappingHeadersMatch.
        /// </summary>
        public void LoadMapping()
        {
            SetBusy(true);
            LoadHeaders();
            LoadApplicableSavedMappings();
        }

        /// <summary>
        /// Returns without touching Headers when no file or sheet is chosen, so the previous
        /// headers stay. A missing sheet index falls back to 0.
        /// </summary>
        public void LoadHeaders()
        {
            Dalteren.PRIVERIO.FileParserRequest fileRequest = new FileParserRequest();
            if (model.FilePath == null || model.SelectedSheetName == null)
            {
                return;
            }
            if (model.SelectedEntity != null)
            {
                fileRequest.Entity = Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity(model.SelectedEntity.EntityName);
            }
            fileRequest.Path = model.FilePath;
            fileRequest.SheetName = model.SelectedSheetName.Data;
            fileRequest.SheetNumber = (dynamic)(model.SelectedSheetName.Index ?? 0);
            // GetParser runs outside the try, so exceptions from it are not caught here.
            var parser = FileParserFactory.GetParser(fileRequest);
            try
            {
                Headers = new ObservableCollection<FileData>();
                FileData emptyFileData = new FileData();
                emptyFileData.Data = string.Empty;
                Headers.Add(emptyFileData);
                foreach (var header in parser.GetHeaders(fileRequest))
                {
                    // Headers that are null or only whitespace are dropped. The rest are trimmed
                    // at the ends only, so "  Unit Price " is kept as "Unit Price".
                    if (header.Data != null && RemoveWhitespace(header.Data).Length > 0)
                    {
                        header.Data = header.Data.Trim();
                        Headers.Add(header);
                    }
                }

                RaisePropertyChanged(() => Headers);
            }
            catch (Exception ex) { LOG.Error(ex); }
        }


        /// <summary>
        /// A caller can pass the entity it asked about; if the selection has changed since then,
        /// the refresh is skipped.
        /// </summary>
        public void LoadApplicableSavedMappings(Dalteren.transactions.UI.WinUI.Models.EntityMapping requestedEntity = null)
        {
            try
            {
                if (model.SelectedEntity != null)
                {

                    if (requestedEntity == null || requestedEntity == model.SelectedEntity)
                    {
                        ApplicableSavedMappings = GetApplicableSavedMappings(model.SelectedEntity.EntityName, this.LoadIIF, out Visibility savedMappingsVisibility);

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
        /// Ranks mappings by GetMappingScore in descending order. When the top two tie and the top
        /// name starts with the RecentlyUsed resource, the second is taken. For example, scores 6
        /// and 6 with the first named RecentlyUsed selects the second. GetBestFileMapping can still
        /// override that choice. An empty list leaves SelectedMapping unchanged.
        /// </summary>
        public void LoadMappingHeadersMatch()
        {
            // Find the saved mapping which most closely matches the 
            // current file's columns, and select it.

            // Create a sorted By-match-quality list of ApplicableSavedMappings.
            var scoreList = new List<ScoreHolder>();
            foreach (var applicableMappingConfig in ApplicableSavedMappings)
            {
                //Number of file column matches that might be usable by this mapping.
                int score = this.GetMappingScore(applicableMappingConfig);
                ScoreHolder scoreHolder = new ScoreHolder();
                scoreHolder.Score = score;
                scoreHolder.Mapping = applicableMappingConfig;
                scoreList.Add(scoreHolder);
            }

            // List.Sort is not stable, so the order of mappings with equal scores is not
            // guaranteed.
            scoreList.Sort(new ScoreSorter());
            if (scoreList.Count == 0)
            {
                SetBusy(false);
                return;
            }

            var topScorer = scoreList[0];
            ScoreHolder nextScorer = null;
            if (scoreList.Count > 1)
            {
                nextScorer = scoreList[1];
            }

            ExecuteForUI(() =>
            {
                if (nextScorer == null)
                {
                    this.SelectedMapping = topScorer.Mapping;
                }
                else if (nextScorer.Score == topScorer.Score && topScorer.Mapping.Name.StartsWith(transactions.UI.WinUI.Properties.Resources.RecentlyUsed))
                {
                    this.SelectedMapping = nextScorer.Mapping;
                }
                else
                {
                    this.SelectedMapping = topScorer.Mapping;
                }
                // Starts the fallback search at the top of the ranking whenever the chosen
                // mapping's account-name line is not bound to a file header.
                this.SelectedMapping = GetBestFileMapping(SelectedMapping, scoreList, 0);
                this.RaisePropertyChanged(() => this.SelectedMapping);
            });

            SetBusy(false);
        }

        /// <summary>
        /// Keeps the mapping when its SourceSystem is "QB" or "NS", or when its ACCOUNT_NAME_HEADER
        /// line's FileHeader equals a header exactly, with case and spaces significant. Otherwise
        /// it walks the ranking. With ranking [A, B] and neither passing, the calls go (A,0),
        /// (A,1), (B,2), and B is returned.
        /// </summary>
        private MappingConfig GetBestFileMapping(MappingConfig selectedMapping, List<ScoreHolder> scoreList, int index)
        {
            if (selectedMapping.SourceSystem == "QB" || selectedMapping.SourceSystem == "NS")
            {
                return selectedMapping;
            }

            var line = selectedMapping.Lines.Where(x => x.Key == MappingConstants.ACCOUNT_NAME_HEADER).FirstOrDefault();
            if (line != null && Headers.FirstOrDefault(x => x.Data == line.FileHeader) != null)
            {
                return selectedMapping;
            }

            if (index >= scoreList.Count)
            {
                return selectedMapping;
            }

            return GetBestFileMapping(scoreList[index].Mapping, scoreList, index + 1);
        }

        private class ScoreHolder
        {
            public int Score { get; set; }
            public MappingConfig Mapping { get; set; }
        }

        /// <summary>
        /// Compares c2 to c1, so higher scores sort first; for example, scores 3 and 5 order as 5
        /// then 3.
        /// </summary>
        private class ScoreSorter : IComparer<ScoreHolder>
        {
            public int Compare(ScoreHolder c1, ScoreHolder c2)
            {
                return c2.Score.CompareTo(c1.Score);
            }
        }

        /// <summary>
        /// One UI row. A null Header, or one with empty Data, means the line is not bound to a file
        /// column.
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

        /// <summary>
        /// Builds the list in this order: default mappings, then QBO defaults if migration is
        /// enabled, then IIF defaults if loadIIF is set. A multi-column mapping is added next if
        /// enabled, and user mappings come last. An empty entityName returns an empty list with
        /// Collapsed visibility. The list is filled only at the end, so any exception gives an
        /// empty result.
        /// </summary>
        public static ObservableCollection<MappingConfig> GetApplicableSavedMappings(string entityName, bool loadIIF, out Visibility savedMappingsVisibility)
        {
            ObservableCollection<MappingConfig> mappingConfigs = new ObservableCollection<MappingConfig>();
            savedMappingsVisibility = Visibility.Collapsed;
            try
            {
                if (!string.IsNullOrEmpty(entityName))
                {
                    //Generate default mapping configs
                    var entityType = Constants.ConvertToEntity(entityName);

                    List<MappingConfig> availableMappings;
                    var setting = ImportConstantHelper.GetUserImportSetting();

                    var useCustomField = setting.EnableCustomFields;

                    if (useCustomField)
                    {
                        availableMappings = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, entityType);
                    }
                    else
                    {
                        availableMappings = DefaultMappingManager.GetDefaultMapping(QBService.QBSessionManager.Country, entityType);
                    }
                    if (setting.EnableQBOMigration)
                    {
                        var qboMappings = useCustomField ? DefaultMappingManager.GetQBODefaultMappingWithCustomFields(QBService.QBSessionManager.Country, entityType)
                                                         : DefaultMappingManager.GetQBODefaultMapping(QBService.QBSessionManager.Country, entityType);
                        availableMappings.AddRange(qboMappings);
                    }
                    if (loadIIF)
                    {
                        var iifMappings = useCustomField ? DefaultMappingManager.GetIIFDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, entityType)
                                                         : DefaultMappingManager.GetIIFDefaultMapping(QBService.QBSessionManager.Country, entityType);
                        availableMappings.AddRange(iifMappings);
                    }

                    if (setting.EnableColumnBasedMultiLineMapping)
                    {
                        //add horioztonal mapping
                        var horizontalMap = MappingFactory.GetMultiColumnMappingByColumns(entityType, availableMappings[0], setting);
                        if (horizontalMap != null)
                        {
                            availableMappings.Add(horizontalMap);
                        }
                    }

                    //Get user defined mapping
                    var availableUserMappings = MappingFactory.GetUserMapping(QBService.QBSessionManager.Country, entityType);
                    // With migration disabled, user mappings whose SourceSystem is
                    // NAME_QUICKBOOKS_ONLINE are removed.
                    if (!setting.EnableQBOMigration)
                    {
                        //remove qbo
                        availableUserMappings = availableUserMappings.Where(x => x.SourceSystem != MappingConstants.NAME_QUICKBOOKS_ONLINE).ToList();
                    }


                    if (availableUserMappings != null)
                    {
                        if (useCustomField)
                        {
                            //Dictionary of CF<key name, file header name> from current mapping.
                            var cfKeys = new Dictionary<string, string>();
                            availableMappings[0].Lines?.ForEach((cfmappingLine) =>
                            {
                                //Save CF keys from standard mapping
                                if (cfmappingLine.Key.IndexOf(MappingConstants.CF_HEADER_PREFIX) > -1)
                                {
                                    string key = cfmappingLine.Key;
                                    cfKeys.Add(key, cfmappingLine.FileHeader);
                                }
                            });

                            // Each user mapping that lacks one of these keys gets a new line with
                            // that key and the default mapping's header, so every mapping exposes
                            // the same custom fields.
                            availableUserMappings?.ForEach((mappingConfig) =>
                            {
                                foreach (KeyValuePair<string, string> entry in cfKeys)
                                {
                                    //Add CF mapping files from standard mapping
                                    var exist = mappingConfig.Lines.Where(u => u.Key == entry.Key);
                                    List<MappingLine> list = new List<MappingLine>();
                                    if (!exist.Any())
                                    {
                                        list.Add(new MappingLine(entry.Key, entry.Value));
                                    }

                                    if (list.Count > 0)
                                    {
                                        mappingConfig.Lines.AddRange(list);
                                    }
                                }
                            });
                        }

                        availableMappings = availableMappings.Concat(availableUserMappings).ToList();
                    }

                    // Changes the lines of every mapping in the list in place before they are
                    // copied into the result.
                    EnableHiddenMappings(entityType, availableMappings);

                    foreach (var mappingConfig in availableMappings)
                    {
                        mappingConfigs.Add(mappingConfig);
                    }

                    // Visible only when user mappings exist and QBO migration is off.
                    savedMappingsVisibility = (availableUserMappings != null && availableUserMappings.Count > 0 && !setting.EnableQBOMigration) ?
                        Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return mappingConfigs;
        }


        /// <summary>
        /// Shows the discount, shipping and handling lines when default items for them are configured.
        /// </summary>
        public static void EnableHiddenMappings(Dalteren.PRIVERIO.EntityType entityType, List<Dalteren.Mapping.MappingConfig> configs)
        {
            // Settings are read on every call, so changes to the default items apply the next time
            // mappings load.
            var setting = ImportConstantHelper.GetUserImportSetting();
            if (configs != null)
            {
                if (entityType == EntityType.Invoice || entityType == EntityType.SalesReceipt
                    || entityType == EntityType.Estimate || entityType == EntityType.SalesOrder)
                {
                    foreach (var config in configs)
                    {
                        foreach (var line in config.Lines)
                        {
                            // These lines are only ever unhidden here, never hidden. Discount
                            // amount and discount percent both depend on DefaultDiscountItem.
                            if (line.Key == MappingConstants.DISCOUNT_AMOUNT_HEADER && !string.IsNullOrEmpty(setting.DefaultDiscountItem))
                            {
                                line.HideImport = false;
                            }
                            else if (line.Key == MappingConstants.DISCOUNT_PERCENT_HEADER && !string.IsNullOrEmpty(setting.DefaultDiscountItem))
                            {
                                line.HideImport = false;
                            }
                            else if (line.Key == MappingConstants.SHIPPING_AMOUNT_HEADER && !string.IsNullOrEmpty(setting.DefaultShippingItem))
                            {
                                line.HideImport = false;
                            }
                            else if (line.Key == MappingConstants.HANDLING_CHARGE_HEADER && !string.IsNullOrEmpty(setting.DefaultHandlingChargeItem))
                            {
                                line.HideImport = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the Selected lines whose FileHeader or FileHeader2 equals some header exactly,
        /// with case and spaces significant. Each line counts at most once because of the break.
        /// For example, three selected lines with two found gives a score of 2.
        /// </summary>
        private int GetMappingScore(MappingConfig mappingConfig)
        {
            int score = 0;

            foreach (var mapping in mappingConfig.Lines)
            {
                //Scan all file data
                foreach (var fileHeader in Headers)
                {
                    if (fileHeader != null)
                    {
                        if (mapping.Selected)//Check selected header only
                        {
                            //Check header name matches
                            if (mapping.FileHeader == fileHeader.Data || mapping.FileHeader2 == fileHeader.Data)
                            {
                                score++;
                                break;
                            }
                        }
                    }
                }
            }

            return score;
        }

        /// <summary>
        /// Linear scan with a case-sensitive name comparison; returns the first match, or null if
        /// there is none.
        /// </summary>
        private FormulaType GetFormulaType(string name)
        {
            foreach (var formulaType in AllFormulaTypes)
            {
                if (formulaType.Name == name)
                {
                    return formulaType;
                }
            }
            return null;
        }
    }
}
