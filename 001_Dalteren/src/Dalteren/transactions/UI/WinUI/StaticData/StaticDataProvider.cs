/*
 * Holds application-wide static data in one lazily created, shared instance. Initialize fills the
 * feature list, three entity lists split from comma-separated resource strings, and a fixed
 * formula list, then hands two schedule loads to AsyncManager. Each list property stays null until
 * Initialize has run, and each has a public setter, so any caller may replace it afterwards.
 * DateConfig pairs a date format pattern with its display label, and GetDateConfigurations builds
 * those pairs on demand without needing the instance.
 */
using System;
using System.Collections.Generic;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.ExternalStore.Executor;

namespace Dalteren.transactions.UI.WinUI.StaticData
{
    /// <summary>
    /// StaticDataProvider is responsable for maintaining all the application static data.
    /// </summary>
    public class StaticDataProvider
    {
        #region Vairiables

        bool isInitialized = false;
        #endregion

        #region Singleton

        /// <summary>
        /// The volatile modifier makes the unlocked null check in Instance read the latest
        /// published reference and not a stale cached one.
        /// </summary>
        private static volatile StaticDataProvider instance;
        private static object syncRoot = new Object();


        /// <summary>
        /// Being private, this constructor can only run from Instance, so every caller shares the
        /// one object it creates.
        /// </summary>
        private StaticDataProvider()
        {
        }
        /// <summary>
        /// Gets an instance of Static Data Provider.
        /// </summary>
        /// <value>
        /// The instance of Static Data Provider.
        /// </value>
        public static StaticDataProvider Instance
        {
            get
            {
                // This first check skips the lock on every call after the instance exists.
                if (instance == null)
                {
                    lock (syncRoot) // thread safe singleton
                    {
                        // This second check is needed because two threads can both pass the first
                        // check; without it, each would construct an object and the later one
                        // would replace the earlier.
                        if (instance == null)
                        {
                            instance = new StaticDataProvider();
                        }
                    }
                }
                return instance;
            }
        }


        #endregion

        #region Properties

        /// <summary>
        /// This stays null until Initialize runs LoadFeatures.
        /// </summary>
        private IList<Feature> _features;
        /// <summary>
        /// Gets or sets the features of the application.
        /// </summary>
        /// <value>
        /// The features.
        /// </value>
        public IList<Feature> Features
        {
            get
            {
                return _features;
            }
            set
            {
                _features = value;
            }
        }


        private IList<EntityItem> _entities;
        /// <summary>
        /// Gets or sets the entities.
        /// </summary>
        /// <value>
        /// The entities.
        /// </value>
        public IList<EntityItem> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }

        private IList<EntityItem> _exportEntities;
        /// <summary>
        /// Gets or sets the export entities.
        /// </summary>
        /// <value>
        /// The export entities.
        /// </value>
        public IList<EntityItem> ExportEntities
        {
            get { return _exportEntities; }
            set { _exportEntities = value; }
        }


        private IList<EntityItem> _uPSEntities;
        /// <summary>
        /// Gets or sets the UPS entities.
        /// </summary>
        /// <value>
        /// The UPS entities.
        /// </value>
        public IList<EntityItem> UPSEntities
        {
            get { return _uPSEntities; }
            set { _uPSEntities = value; }
        }

        private IList<FormulaType> _formulas;
        /// <summary>
        /// Gets or sets the formulas.
        /// </summary>
        /// <value>
        /// The formulas.
        /// </value>
        public IList<FormulaType> Formulas
        {
            get { return _formulas; }
            set { _formulas = value; }
        }


        /// <summary>
        /// No method of this class assigns CurrentCompany or QBInfo, so they stay null until set
        /// from outside.
        /// </summary>
        private QBCompany _currentCompany;
        /// <summary>
        /// Gets or sets the current company.
        /// </summary>
        /// <value>
        /// The current company.
        /// </value>
        public QBCompany CurrentCompany
        {
            get { return _currentCompany; }
            set { _currentCompany = value; }
        }

        private HostInfo _qbInfo;
        /// <summary>
        /// Gets or sets the qb information.
        /// </summary>
        /// <value>
        /// The qb information.
        /// </value>
        public HostInfo QBInfo
        {
            get { return _qbInfo; }
            set { _qbInfo = value; }
        }


        #endregion

        #region Methods 

        /// <summary>
        /// Initializes the static data.
        /// </summary>
        public void Initialize()
        {
            // The five list loads run synchronously, so the lists exist when Initialize returns,
            // while the two schedule loads are only handed to AsyncManager. Calling Initialize
            // again builds new list objects, so code still holding the old references keeps the
            // old contents, and both schedule loads are queued again.
            LoadFeatures();
            LoadEntities();
            LoadExportEntities();
            LoadUPSEntities();
            LoadFormulas();
            LoadSchedules();
            LoadImportSchedules();
        }

        /// <summary>
        /// Gets the date configurations.
        /// </summary>
        /// <returns></returns>
        public static List<DateConfig> GetDateConfigurations()
        {
            // A new list is built on every call, so a caller may change it without affecting other
            // callers. Single-letter parts such as M and d print no leading zero, and in the
            // bracketed entries the square brackets are not format specifiers, so they appear
            // literally around the formatted value.
            List<DateConfig> configurations = new List<DateConfig>
            {
                new DateConfig("MM/dd/yyyy", "MM/DD/YYYY"),
                new DateConfig("dd/MM/yyyy", "DD/MM/YYYY"),
                new DateConfig("dd MMM yyyy", "DD MMM YYYY"),
                new DateConfig("dd-MM-yyyy", "DD-MM-YYYY"),
                new DateConfig("dd MMM yy", "DD MMM YY"),
                new DateConfig("dd MM yyyy", "DD MM YYYY"),
                new DateConfig("[M/d/yyyy]", "[M/D/YYYY]"),
                new DateConfig("[M/d/yy]", "[M/D/YY]"),
                new DateConfig("yyyy-MM-dd","YYYY-MM-DD"),
                new DateConfig("MM/dd/yy", "MM/DD/YY"),
                new DateConfig("MM-dd-yyyy", "MM-DD-YYYY"),
                new DateConfig("MM-dd-yy", "MM-DD-YY"),
                new DateConfig("MMddyyyy", "MMDDYYYY"),
                new DateConfig("MMddyy", "MMDDYY"),
                new DateConfig("dd-MM-yyyy","DD-MM-YYYY"),
                new DateConfig("ddMMyyyy","DDMMYYYY"),
                new DateConfig("ddMMyy","DDMMYY"),
                new DateConfig("M/d/yyyy","M/D/YYYY"),
                new DateConfig("M/d/yy","M/D/YY"),
                new DateConfig("yyyy-M-d","YYYY-M-D"),
            };
            return configurations;
        }

        /// <summary>
        /// Loads the features.
        /// </summary>
        private void LoadFeatures()
        {
            // A fresh list is made on each load. The three features are added in a fixed order
            // (Import, Export, Delete), and a view bound to this list shows them in that order.
            Features = new List<Feature>();

            Feature feature;

            feature = new Feature();
            feature.FeatureName = Resources.Import;
            feature.FeatureDescription = Resources.ImportDesc;
            feature.FeatureImagePath = "/StaticData/Images/ImportDataPage.png";
            feature.FeatureIcon = "/StaticData/Images/import.png";
            feature.FeaturePage = PageType.Import;
            // All three features share the same learn-more text and URL, so changing those
            // resources changes the link for every feature.
            feature.FeatureGuidURL = Resources.LearnMore;
            feature.NavigateURL = Resources.LearnMoreURL;
            Features.Add(feature);

            feature = new Feature();
            feature.FeatureName = Resources.Export;
            feature.FeatureDescription = Resources.ExportDesc;
            feature.FeatureImagePath = "/StaticData/Images/export-data.png";
            feature.FeatureIcon = "/StaticData/Images/export.png";
            feature.FeaturePage = PageType.Export;
            feature.FeatureGuidURL = Resources.LearnMore;
            feature.NavigateURL = Resources.LearnMoreURL;
            Features.Add(feature);

            feature = new Feature();
            feature.FeatureName = Resources.Delete;
            feature.FeatureDescription = Resources.DeleteDesc;
            feature.FeatureImagePath = "/StaticData/Images/delete.png";
            feature.FeatureIcon = "/StaticData/Images/delete-enty.png";
            feature.FeaturePage = PageType.Delete;
            feature.FeatureGuidURL = Resources.LearnMore;
            feature.NavigateURL = Resources.LearnMoreURL;
            Features.Add(feature);
        }

        /// <summary>
        /// Loads the entities.
        /// </summary>
        private void LoadEntities()
        {
            Entities = new List<EntityItem>();

            // Split(',') keeps empty and space-padded pieces: "A,,B" gives the three names "A", ""
            // and "B". No trimming is done, so " B" keeps its leading space.
            foreach (string entity in Resources.ImportEntities.Split(','))
            {
                EntityItem entityItem = new EntityItem(entity);
                Entities.Add(entityItem);
            }
        }

        /// <summary>
        /// Loads the export entities.
        /// </summary>
        private void LoadExportEntities()
        {
            ExportEntities = new List<EntityItem>();

            // This uses the same plain split as the import list, with the same handling of empty
            // and padded pieces.
            foreach (string entity in Resources.ExportEntities.Split(','))
            {
                EntityItem entityItem = new EntityItem(entity);
                ExportEntities.Add(entityItem);
            }
        }


        /// <summary>
        /// Loads the UPS entities.
        /// </summary>
        private void LoadUPSEntities()
        {
            // Unlike the other two lists, a null resource also leaves this list empty through the
            // ?? fallback. Space-only pieces such as " " are not empty, so they are still kept.
            UPSEntities = new List<EntityItem>();

            // Same comma splitting as the import list, but empty names are dropped, so a blank
            // resource gives no entities.
            foreach (string entity in Resources.UPSEntities?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0])
            {
                EntityItem entityItem = new EntityItem(entity);
                UPSEntities.Add(entityItem);
            }
        }

        /// <summary>
        /// Loads the formulas.
        /// </summary>
        private void LoadFormulas()
        {
            // The first entry has an empty name and description, which gives the list a blank
            // first item ahead of the ten named formulas. The descriptions are display text only;
            // nothing here parses them.
            Formulas = new List<FormulaType>();

            FormulaType ft1 = new FormulaType();
            ft1.Description = string.Empty;
            ft1.Name = string.Empty;

            FormulaType ft2 = new FormulaType();
            ft2.Description = "addition(5, 2): Adds 5 + 2";
            ft2.Name = "addition";

            FormulaType ft3 = new FormulaType();
            ft3.Description = "subtract(5, 2): Subtracts 2 from 5";
            ft3.Name = "subtract";

            FormulaType ft4 = new FormulaType();
            ft4.Description = "multiply(2, multiply(2, 3))";
            ft4.Name = "multiply";

            FormulaType ft5 = new FormulaType();
            ft5.Description = "or(eq(4, 4), eq(3, 4)): Formulas can be nested";
            ft5.Name = "or";

            FormulaType ft6 = new FormulaType();
            ft6.Description = "condition(test|value1|value2): if test returns non-zero, will return value1, otherwise, returns value2";
            ft6.Name = "condition";

            FormulaType ft7 = new FormulaType();
            ft7.Description = "appendStr(x|y|z): Concatenates any number of texts in the given order";
            ft7.Name = "appendStr";

            FormulaType ft8 = new FormulaType();
            ft8.Description = "substring(text, start, length): Returns the substring of the text. Look at the API for detailed specifications";
            ft8.Name = "substring";

            FormulaType ft9 = new FormulaType();
            ft9.Description = "regexpmatch(ABC,A(B)*(C)): Checks the given pattern is correct for the given string.";
            ft9.Name = "regexpMatch";

            FormulaType ft10 = new FormulaType();
            ft10.Description = "getTableValue(table, key_col, where_clause,col), returns value , usually used for lookups " ;
            ft10.Name = "getTableValue";

            FormulaType ft11 = new FormulaType();
            ft11.Description = "UID(org_id, prefix, seq_number, trans_type, org_param, trans_param). Example for Account=UID($QBRealm,$AccList,WHERE BANKCODE=\"2501\",LASTCHECKNUMBER)";
            ft11.Name = "UID";

            Formulas.Add(ft1);
            Formulas.Add(ft2);
            Formulas.Add(ft3);
            Formulas.Add(ft4);
            Formulas.Add(ft5);
            Formulas.Add(ft6);
            Formulas.Add(ft7);
            Formulas.Add(ft8);
            Formulas.Add(ft9);
            Formulas.Add(ft10);
            Formulas.Add(ft11);

        }


        /// <summary>
        /// Loads the schedules.
        /// </summary>
        private void LoadSchedules()
        {
            // The schedule load is passed to AsyncManager as a lambda instead of being called
            // directly, so when it runs is up to AsyncManager and not to Initialize.
            Dalteren.Common.AsyncManager.RunTaskBackground(100, () => { SchedulerStartup.LoadSchedules(); });
        }


        /// <summary>
        /// Loads the import schedules.
        /// </summary>
        private void LoadImportSchedules()
        {
            // This load is queued separately from the one above, and nothing here orders the two
            // against each other.
            Dalteren.Common.AsyncManager.RunTaskBackground(100, () => { ImportSchedulerStartup.LoadSchedules(); });
        }
        #endregion
    }


    /// <summary>
    /// DateConfig stores the date Formats and Display parameters.
    /// </summary>
    public class DateConfig
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DateConfig"/> class.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="display">The display.</param>
        public DateConfig(string format, string display)
        {
            // Both values are stored as given, with no checks, so null or empty strings are
            // accepted.
            Format = format;
            Display = display;
        }

        /// <summary>
        /// This holds the pattern that DateConfig pairs with its label. It is case-sensitive: in
        /// "MM/dd/yyyy", MM is month, whereas mm would mean minutes.
        /// </summary>
        private string _format;
        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        /// <summary>
        /// This is only a label. A string such as "DD/MM/YYYY" would not format correctly if used
        /// as a pattern, because D and Y are not custom date specifiers and would be copied
        /// literally.
        /// </summary>
        private string _display;
        /// <summary>
        /// Gets or sets the display.
        /// </summary>
        /// <value>
        /// The display.
        /// </value>
        public string Display
        {
            get
            {
                return _display;
            }
            set
            {
                _display = value;
            }
        }
    }
}
