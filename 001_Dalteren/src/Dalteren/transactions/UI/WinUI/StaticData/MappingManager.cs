using Dalteren.transactions.UI.WinUI.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Dalteren.transactions.UI.WinUI.Models;
using ST = Dalteren.transactions.UI.WinUI.StaticData;
using static Dalteren.transactions.UI.WinUI.Helpers.Constants;

namespace Dalteren.transactions.UI.WinUI.StaticData
{
    /// <summary>
    /// MappingManager handles all the file loading, storing, updation and deletion of Mapping file.
    /// </summary>
    public class MappingManager : FileOperationBase<List<EntityMapping>>
    {

        #region Singleton

        /// <summary>
        /// Volatile so another thread never sees the reference before the constructor has finished.
        /// </summary>
        private static volatile MappingManager instance;
        private static object syncRoot = new Object();


        private MappingManager()
        {
        }

        /// <summary>
        /// Gets or sets the instance of MappingManager.
        /// </summary>
        /// <value>
        /// The instance of MappingManager.
        /// </value>
        public static MappingManager Instance
        {
            get
            {
                // Checked once without the lock so later reads skip locking, then again inside it
                // so two threads racing past the first check still create only one instance.
                if (instance == null)
                {
                    lock (syncRoot) // thread safe singleton
                    {
                        if (instance == null)
                        {
                            instance = new MappingManager();
                        }
                    }
                }
                return instance;
            }
        }


        #endregion

        #region Properties



        private List<EntityMapping> _mappings;
        /// <summary>
        /// Gets or sets the Mappings.
        /// </summary>
        /// <value>
        /// The Mappings
        /// </value>
        public List<EntityMapping> Mappings
        {
            get
            {
                return _mappings;
            }
            private set
            {
                _mappings = value;
            }
        }


        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        protected override string FilePath
        {
            get
            {
                return Path.Combine(ApplicationPaths.ApplicationDataPath, Constants.MappingFileName);
            }
        }
        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        /// <value>
        /// The type of the file.
        /// </value>
        protected override FileFormat FileFormat
        {
            get
            {
                return FileFormat.XML;
            }
        }
        #endregion

        #region Methods 
        /// <summary>
        /// Loads the Mappings from the Mapping File.
        /// </summary>
        public void LoadMappings()
        {
            // Set to an empty list first so a missing or unreadable file leaves callers with no
            // mappings rather than a null list.
            Mappings = new List<EntityMapping>();
            FileOperationResult<List<EntityMapping>> loadResult = LoadFileData();
            if (loadResult.IsSucess == true)
            {
                Mappings = loadResult.Result;
            }
        }
        /// <summary>
        /// Saves the Mappings to the Mapping File.
        /// </summary>
        /// <returns></returns>
        public bool SaveMappings()
        {
            FileOperationResult<List<EntityMapping>> saveResult = SaveFileData(Mappings);
            return saveResult.IsSucess;
        }



        /// <summary>
        /// Exports the mappings.
        /// </summary>
        public void ExportMappings()
        {
             SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.FileName = Constants.DefaultExport;
            saveDialog.DefaultExt = Constants.ZIPExt;
            saveDialog.RestoreDirectory = true;
            saveDialog.Filter = Constants.ZIPFilter;
            // ShowDialog returns null or false on cancel; only an explicit true goes on to export.
            bool? saveResult =saveDialog.ShowDialog();
            if (saveResult == true)
            {
                // Writes to the path the user picked, not to the stored mapping file.
                Dalteren.Mapping.MappingService.ExportMappings(saveDialog.FileName);
            }
        }


        /// <summary>
        /// Adds the mapping.
        /// It checks whether a mapping with the same mapping name already exists
        /// and throws an error message if it does.
        /// </summary>
        /// <param name="entityColumn">The entity column.</param>
        /// <returns></returns>
        public bool AddMapping(EntityMapping entityColumn)
        {
            // Names are compared with ordinal, case-sensitive equality, so "Sales" and "sales"
            // count as different mappings.
            if (Mappings.Any(x => x.MappingName == entityColumn.MappingName))
            {
                // Nothing is added or saved when the name is taken; callers must catch this
                // exception rather than check the return value.
                throw new InvalidDataException("Choosed Key columns and Mapping already exsits");
            }
            // The entry stays in memory even if the save below fails and returns false.
            Mappings.Add(entityColumn);
            return SaveMappings();

        }

        /// <summary>
        /// Deletes the mapping.
        /// </summary>
        /// <param name="entityColumn">The entity column.</param>
        /// <returns></returns>
        public bool DeleteMapping(EntityMapping entityColumn)
        {
            // Contains and Remove use EntityMapping equality, which is reference equality unless
            // that type overrides Equals, so a copy with the same values is not found.
            if (Mappings.Contains(entityColumn))
            {
                Mappings.Remove(entityColumn);
                return SaveMappings();
            }
            else
            {
                // Unknown mappings throw instead of returning false, so false from this method
                // only ever means the save failed.
                throw new InvalidDataException("There are no such entity mappings");
            }

        }
        #endregion

    }
}
