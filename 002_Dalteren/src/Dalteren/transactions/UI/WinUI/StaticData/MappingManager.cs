/*
 * Keeps one shared in-memory list of EntityMapping records and saves it as an XML file in the
 * application data folder, using the load and save helpers of FileOperationBase. LoadMappings must
 * run before AddMapping or DeleteMapping, because Mappings stays null until then. Each add or
 * delete changes the list first and then rewrites the whole file, returning whether that save
 * succeeded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Models;

namespace Dalteren.transactions.UI.WinUI.StaticData
{
    public class MappingManager : FileOperationBase<List<EntityMapping>>
    {

        #region Singleton Pattern
        /// <summary>
        /// Double-checked locking: volatile makes the new instance visible to other threads, and
        /// the second null check inside the lock stops two threads that both saw null from each
        /// creating one.
        /// </summary>
        static volatile MappingManager instance;
        static object syncRoot = new object();

        MappingManager()
        {

        }

        public static MappingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MappingManager();
                    }
                }

                return instance;
            }
        }

        #endregion

        #region Properties
        List<EntityMapping> mappings;
        public List<EntityMapping> Mappings
        {
            get { return mappings; }
            private set { mappings = value; }
        }
        #endregion

        #region Methods
        protected override string FilePath
        {
            get { return Path.Combine(ApplicationPaths.ApplicationDataPath, "EntityMapping.xml"); }
        }

        protected override Models.FileFormat FileFormat
        {
            get { return Models.FileFormat.XML; }
        }

        public void LoadMappings()
        {
            // Starting from an empty list means a failed load (IsSucess false) leaves Mappings
            // empty rather than null.
            Mappings = new List<EntityMapping>();
            FileOperationResult<List<EntityMapping>> entities = LoadFileData();
            if (entities.IsSucess)
                Mappings = entities.Result;

        }

        public bool SaveMappings()
        {
            return SaveFileData(this.Mappings).IsSucess;
        }

        public void ExportMappings()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The suggested name is Mapping_ followed by the current local date as an eight-digit
            // yyyyMMdd stamp, and DefaultExt appends .xml when the user types no extension.
            saveFileDialog.FileName = "Mapping_" + System.DateTime.Now.ToString("yyyyMMdd");
            saveFileDialog.DefaultExt = ".xml";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = "XML Files (.xml)|*.xml";
            if (saveFileDialog.ShowDialog() == true)
            {
                MappingService.ExportMappings(saveFileDialog.FileName);
            }
        }

        public bool AddMapping(EntityMapping entityColumn)
        {
            // Names are compared with ==, which is case-sensitive, so two names that differ only
            // in letter case are both accepted. The item is added before the save, so a failed
            // save returns false but the item stays in memory.
            if (Mappings.Any(x => x.MappingName == entityColumn.MappingName))
                throw new InvalidDataException("This mapping name already existed.");
            Mappings.Add(entityColumn);
            return SaveMappings();
        }

        public bool DeleteMapping(EntityMapping entityColumn)
        {
            // Contains and Remove rely on EntityMapping's equality, so the argument must match a
            // list item by that comparison or this method throws.
            if (Mappings.Contains(entityColumn))
            {
                Mappings.Remove(entityColumn);
                return SaveMappings();
            }
            throw new InvalidDataException("This mapping does not exist.");
        }

        #endregion
    }

}
