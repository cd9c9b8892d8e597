/*
 * Stores and loads objects as files in per-group folders under ServiceFactory.AppPath, in three
 * formats: XML through a cached XMLLogger per type, XML encrypted with AESEncryption into .enc
 * files, and .bin files holding a type-name line followed by JSON. The three save methods take a
 * lock object from the shared locks map, keyed by the directory path, and the XML save, FreeUp,
 * CleanAll and DeleteFile do their file work on background tasks. Files are pruned by count
 * through FreeUp, using a per-group limit that RegisteredGroup stores in settings, by total size
 * through TrimBySize, or wholesale through Clean and CleanAll. ZipFiles and UnZipFiles back a
 * group up into an archive and restore it, skipping entries that would land outside the target
 * folder. Most I/O methods log exceptions instead of throwing, so a failure shows up as a null
 * result or an absent file.
 */
using Ionic.Zip;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;

namespace Dalteren.Common
{
    /// <summary>
    /// Each instance keeps its own logger cache and lock map, so the locking below only coordinates
    /// callers that share one instance.
    /// </summary>
    public class FilePersistenceService : IBaseService
    {

        /// <summary>
        /// Per-group file count FreeUp uses when no setting is stored for the group, and the count
        /// RegisteredGroup(group) records.
        /// </summary>
        private readonly int DEFAULT_NO_OF_FILES = 100;
        /// <summary>
        /// Fewest newest files TrimBySize keeps in a directory, even when those files alone exceed
        /// the size limit.
        /// </summary>
        private static int MINIMUM_HISTORY_SIZE = 4;
        /// <summary>
        /// Prefix of setting keys: GetGroupName appends the normalized group name, and TrimBySize
        /// reads its size limit from this prefix plus MAXSIZEINMB.
        /// </summary>
        private readonly String SETTING_PREFIX = "SETTINGS.FILESERVICES.";
        /// <summary>
        /// One XML logger per serialized type, filled by GetLogger and guarded by locking this
        /// dictionary itself.
        /// </summary>
        private Dictionary<Type, XMLLogger> xmlLoggers = new Dictionary<Type, XMLLogger>();
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(FilePersistenceService));

        /// <summary>
        /// One lock object per key: the directory path for writes, the file's full path for binary
        /// reads. GetOrAdd returns the stored object, so callers passing the same key string share
        /// one monitor.
        /// </summary>
        private ConcurrentDictionary<String, Object> locks = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Keeps only the newest files of a group by creation time, up to the count stored by
        /// RegisteredGroup or DEFAULT_NO_OF_FILES. Only the setting read and the scheduling run on
        /// the caller's thread; the deletion happens later on a background task, so it may not have
        /// finished when this returns.
        /// </summary>
        public void FreeUp(String group)
        {

            try
            {
                String path = ServiceFactory.AppPath + "\\" + group;
                String noOfFilesStr = ServiceFactory.SettingsService.GetProperty(GetGroupName(group));

                int maxFiles = DEFAULT_NO_OF_FILES;
                // A stored value that is not a whole number makes Convert.ToInt32 throw; the catch
                // below logs it and no pruning is scheduled.
                if (noOfFilesStr != null)
                    maxFiles = Convert.ToInt32(noOfFilesStr);

                Task.Factory.StartNew(() =>
               {

                   if (Directory.Exists(path))
                   {
                       // Newest first, so indexes from maxFiles on are the oldest surplus.
                       // Example: a limit of 100 and 103 files deletes indexes 100 to 102, the
                       // three oldest. Subfolders are neither counted nor touched.
                       FileInfo[] files = new DirectoryInfo(path).GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
                       if (maxFiles < files.Length)
                       {
                           for (int i = maxFiles; i < files.Length; i++)
                           {
                               // A failing delete throws inside the task, out of reach of the
                               // surrounding catch, and the older files after it are left in
                               // place.
                               files[i].Delete();
                           }
                       }

                   }
               });

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Deletes the oldest top-level files of a group folder once the folder, subfolders
        /// included, grows beyond a size limit read from settings. Runs synchronously on the
        /// caller's thread and catches nothing except around each single delete.
        /// </summary>
        public void TrimBySize(String dataGroup)
        {
            DirectoryInfo directory = new DirectoryInfo(ServiceFactory.FilePersistenceService.GetSystemDirectoryPath(dataGroup));

            if (directory.Exists)
            {
                String maxSizeInMbString = ServiceFactory.SettingsService.GetProperty("SETTINGS.FILESERVICES.MAXSIZEINMB");
                int maxSizeInMb = 0;
                // A missing or non-numeric setting leaves 0, and 0 falls back to 300 MB.
                Int32.TryParse(maxSizeInMbString, out maxSizeInMb);

                if (maxSizeInMb == 0)
                {

                    maxSizeInMb = 300;
                }

                // The cast to long comes before the multiplication so it cannot overflow int; 300
                // MB gives 314,572,800 bytes.
                long maxSizeInbytes = (long)maxSizeInMb * 1024 * 1024;

                // The check counts subfolder contents, while only the directory's own files are
                // candidates for deletion below.
                if (DirSize(directory) > maxSizeInbytes)
                {

                    FileInfo[] files = directory.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
                    long size = 0;
                    int index = 0;

                    // Sums the newest files until the total reaches the limit; index ends just
                    // past the file that crossed it, so the kept files may exceed the limit by
                    // that one file. Example: ten 50 MB files and a 300 MB limit stop at index 6
                    // with exactly 300 MB, and the four oldest are deleted.
                    while (size < maxSizeInbytes && index < files.Length)
                    {
                        size += files[index].Length;
                        index++;
                    }

                    // Never deletes any of the newest MINIMUM_HISTORY_SIZE files: if the newest
                    // file alone is 500 MB, index is 1, but four files are still kept.
                    FileInfo[] filesToBeDeleted = files.Skip(Math.Max(MINIMUM_HISTORY_SIZE, index)).ToArray();

                    if (filesToBeDeleted != null && filesToBeDeleted.Length > 0)
                    {

                        foreach (FileInfo file in filesToBeDeleted)
                        {
                            try
                            {
                                // Failures are swallowed per file, so a locked file is skipped and
                                // the rest are still tried.
                                file.Delete();
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                    }

                }
            }


        }


        /// <summary>
        /// Total length in bytes of every file in the directory and, recursively, in all subfolders
        /// beneath it.
        /// </summary>
        private long DirSize(DirectoryInfo d)
        {
            long size = 0;


            size = this.FilesSize(d.GetFiles());
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {

                size += this.DirSize(di);
            }
            return size;
        }

        /// <summary>
        /// Sums FileInfo.Length over the array; an empty array gives 0.
        /// </summary>
        private long FilesSize(FileInfo[] fis)
        {
            long size = 0;

            foreach (FileInfo fi in fis)
            {
                size += fi.Length;
            }
            return size;

        }

        /// <summary>
        /// Deletes every top-level file of the group folder on a background task, oldest first;
        /// subfolders and the folder itself stay. The catch only covers scheduling, so a failing
        /// delete ends the task and leaves the later files.
        /// </summary>
        public void CleanAll(String group)
        {


            try
            {
                String path = ServiceFactory.AppPath + "\\" + group;


                Task.Factory.StartNew(() =>
                {

                    if (Directory.Exists(path))
                    {
                        FileInfo[] files = new DirectoryInfo(path).GetFiles().OrderBy(p => p.CreationTime).ToArray();
                        foreach (FileInfo file in files)
                        {
                            file.Delete();
                        }

                    }
                });

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }


        }

        /// <summary>
        /// Synchronously keeps the newest number files by creation time and deletes the group's
        /// other top-level files. A number of 0 or less makes Skip return every file, so all are
        /// deleted; a number at or above the file count deletes none. Example: 7 files and number 5
        /// delete the two oldest.
        /// </summary>
        public void Clean(String group, int number)
        {

            try
            {
                String path = ServiceFactory.AppPath + "\\" + group;



               
                    if (Directory.Exists(path))
                    {
                        FileInfo[] files = new DirectoryInfo(path).GetFiles().OrderByDescending(p => p.CreationTime).ToArray().Skip(number).ToArray();

                        foreach (FileInfo file in files)
                        {
                            try
                            {
                                // Each failed delete is ignored so the remaining files are still
                                // tried.
                                file.Delete();
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                    }
              

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Registers a group with the default limit of DEFAULT_NO_OF_FILES files.
        /// </summary>
        public void RegisteredGroup(String group)
        {
            this.RegisteredGroup(group, DEFAULT_NO_OF_FILES);
        }

        /// <summary>
        /// Maps a path's extension, ignoring case and surrounding whitespace, to a FileType. Text
        /// files count as CSV, and any unmatched extension, or none, also yields CSV. Example: "
        /// Data.XLS " becomes "data.xls" and returns XLS.
        /// </summary>
        public FileType GetFileType(String filePath)
        {
            String filePathLower = filePath.Trim().ToLower();

            if (filePathLower.EndsWith(".csv"))
                return FileType.CSV;

            if (filePathLower.EndsWith(".txt"))
                return FileType.CSV;

            if (filePathLower.EndsWith(".xlsx"))
                return FileType.XLSX;

            if (filePathLower.EndsWith(".xls"))
                return FileType.XLS;

            if (filePathLower.EndsWith(".mdb"))
                return FileType.MS_ACCESS;

            if (filePathLower.EndsWith(".ofx"))
                return FileType.OFX;

            if (filePathLower.EndsWith(".qif"))
                return FileType.QIF;

            return FileType.CSV;
        }

        /// <summary>
        /// Stores, as a decimal string, the file count FreeUp enforces for this group, under the
        /// key GetGroupName builds.
        /// </summary>
        public void RegisteredGroup(String group, int noOfFiles)
        {
            ServiceFactory.SettingsService.SetProperty(GetGroupName(group), noOfFiles + "");
        }

        /// <summary>
        /// Returns the group unchanged, so paths use the name exactly as given.
        /// </summary>
        private String GetSimpleGroupName(String group)
        {
            return group;

        }
        /// <summary>
        /// Builds the settings key for a group's file limit by removing backslashes and
        /// lower-casing, so "Data\Reports" and "datareports" share the key
        /// SETTINGS.FILESERVICES.datareports.
        /// </summary>
        private String GetGroupName(String group)
        {
            group = group.Replace("\\", "");
            group = group.ToLower();

            return SETTING_PREFIX + group;

        }


        /// <summary>
        /// Returns the cached XMLLogger for a type, creating and caching one on first use. The read
        /// methods close and shut down the returned logger after each read, yet it stays in the
        /// cache and is handed out again on the next call.
        /// </summary>
        private XMLLogger GetLogger(Type type)
        {
            // Locks on the logger map itself, so that two callers do not both build and add a
            // logger for one type.
            lock (xmlLoggers)
            {
                XMLLogger logger = null;
                // The map is a plain Dictionary, and it is only touched under its own lock.
                xmlLoggers.TryGetValue(type, out logger);

                if (logger == null)
                {
                    logger = new XMLLogger(type);
                    try
                    {
                        xmlLoggers.Add(type, logger);
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                        LOG.Error("Error in adding to the logger:: " + type);
                    }
                }

                return logger;
            }
        }
        /// <summary>
        /// Resolves a serialized type name against the executing assembly, ignoring the assembly
        /// name recorded in the stream; yields null when that assembly has no such type.
        /// </summary>
        private sealed class PreMergeToMergedDeserializationBinder : SerializationBinder
        {

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type typeToDeserialize = null;

                typeof(FilePersistenceService).Assembly.GetType(typeName);

                String currentAssembly = Assembly.GetExecutingAssembly().FullName;
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, currentAssembly));


                return typeToDeserialize;
            }

        }

        /// <summary>
        /// Resolves a serialized type name by trying the given assembly first and then, when
        /// enabled, each assembly it references, in that order; the first match wins and the
        /// recorded assembly name is ignored.
        /// </summary>
        private sealed class SearchAssembliesBinder : SerializationBinder
        {

            private readonly bool _searchInDlls;
            private readonly Assembly _currentAssembly;

            public SearchAssembliesBinder(Assembly currentAssembly, bool searchInDlls)
            {
                this._currentAssembly = currentAssembly;
                this._searchInDlls = searchInDlls;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                List<AssemblyName> assembliesToConsider = new List<AssemblyName>();
                assembliesToConsider.Add(_currentAssembly.GetName());
                if (_searchInDlls)
                    assembliesToConsider.AddRange(_currentAssembly.GetReferencedAssemblies());

                Type typeToDeserialize = null;

                foreach (AssemblyName assemblyToConsider in assembliesToConsider)
                {
                    try
                    {
                        // A lookup that throws is logged and the search moves on to the next
                        // assembly.
                        typeToDeserialize = GetTypeToDeserialize(typeName, assemblyToConsider);
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                    }

                    if (typeToDeserialize != null)
                    {
                        // Logs which assembly supplied the type before returning it.
                        LOG.Error("Assembly with Name " + assemblyToConsider.Name + " is actual" + "used to load " + typeToDeserialize.Name);
                        return typeToDeserialize;
                    }

                }

                // No candidate assembly held the type.
                return null;
            }
            private static Type GetTypeToDeserialize(string typeName, AssemblyName an)
            {
                return Type.GetType(String.Format("{0}, {1}", typeName, an.FullName));

            }
        }

        /// <summary>
        /// Writes obj as XML with no completion callback; see the four-argument overload.
        /// </summary>
        public void AddFile(String group, String identifier, object obj)
        {

            this.AddFile(group, identifier, obj, null);
        }

        /// <summary>
        /// Serializes obj with XmlSerializer into a string, encrypts it and writes it synchronously
        /// as identifier.enc in the hidden group folder, replacing any earlier file. Unlike AddFile
        /// it does not call FreeUp. Errors are logged, not thrown.
        /// </summary>
        public void AddEncryptFile(String group, String identifier, object obj)
        {

            Stream writer = null;
            try
            {
                StringWriter sw = new StringWriter();
                // A null obj throws here on GetType and is only logged.
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings
                {
                    Encoding = new System.Text.UnicodeEncoding(false, false),
                    Indent = false,
                    OmitXmlDeclaration = false
                };
                System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(sw, settings);
                xmlSerializer.Serialize(xmlWriter, obj);

                // The whole XML text is encrypted as one string; GetDecryptedFile decrypts it and
                // hands the plaintext to the type's XMLLogger.
                String text = AESEncryption.EncryptText(sw.ToString());

                group = GetSimpleGroupName(group);
                String path = Path.Combine(ServiceFactory.AppPath, group);

                // Same directory-path lock key as AddBinaryFile, so writers into this folder run
                // one at a time.
                lock (locks.GetOrAdd(path, new object()))
                {
                    try
                    {


                        if (!Directory.Exists(path))
                            Directory.CreateDirectory(path).Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                        path = path + "\\" + identifier + ".enc";
                        // WriteAllText overwrites any earlier file of this identifier.
                        File.WriteAllText(path, text);
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                    }
                    finally
                    {
                        if (writer != null)
                            writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }




        /// <summary>
        /// Reads identifier.enc from the group folder, decrypts it and parses it with the XMLLogger
        /// cached for type. Returns null when the folder or file is missing or any step throws.
        /// </summary>
        public object GetDecryptedFile(String group, String identifier, Type type)
        {

            try
            {
                group = GetSimpleGroupName(group);
                String path = ServiceFactory.AppPath + "\\" + group;

                if (Directory.Exists(path))
                {
                    FileInfo file = new FileInfo(path + "\\" + identifier + ".enc");
                    if (file.Exists)
                    {
                        XMLLogger logger = GetLogger(type);
                        String text = AESEncryption.DecryptText(File.ReadAllText(path + "\\" + identifier + ".enc"));

                        object obj = null;

                        // The plaintext is re-encoded into a memory stream because the logger
                        // reads from a stream here.
                        using (Stream stream = GenerateStreamFromString(text))
                        {
                            obj = logger.Read(stream);
                        }

                        logger.Close();
                        logger.Shutdown();

                        return obj;
                    }

                }


            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return null;
        }


        /// <summary>
        /// Returns a MemoryStream holding text as UTF-8, the StreamWriter default, rewound to
        /// position 0 so reading starts at the first byte. The writer is left undisposed because
        /// disposing it would also close the stream being returned.
        /// </summary>
        private Stream GenerateStreamFromString(string text)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);

            writer.Write(text);
            writer.Flush();
            stream.Position = 0;

            return stream;
        }
        /// <summary>
        /// Saves obj as identifier.xml in the group folder on a background task and returns at
        /// once. The logger is fetched on the caller's thread, so a null obj throws there and is
        /// logged with nothing scheduled. Inside the task the directory lock is held while pruning
        /// is scheduled, the folder is created hidden, the XML is written and then the optional
        /// action runs on that worker thread.
        /// </summary>
        public void AddFile(String group, String identifier, object obj, System.Action action)
        {

            try
            {
                group = GetSimpleGroupName(group);
                String path = ServiceFactory.AppPath + "\\" + group;

                XMLLogger xmlLogger = GetLogger(obj.GetType());

                Task.Factory.StartNew(() =>
                {
                    lock (locks.GetOrAdd(path, new object()))
                    {
                        // FreeUp only schedules pruning on another task that does not take this
                        // lock, so the pruning may run before or after this write.
                        FreeUp(group);

                        if (!Directory.Exists(path))
                            Directory.CreateDirectory(path).Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                        xmlLogger.Write(obj, path + "\\" + identifier + ".xml");

                        // Exceptions from the write or the action are raised inside the task,
                        // where the catch below does not reach them.
                        if (action != null)
                            action();
                    }
                });
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Saves obj synchronously as identifier.bin in two parts: a first line with an
        /// assembly-qualified type name, then the object's JSON. The GetBinaryFile overloads read
        /// this layout back. A null obj writes nothing.
        /// </summary>
        public void AddBinaryFile(String group, String identifier, object obj)
        {

            Stream writer = null;
            try
            {
                if (obj == null)
                    return;

                group = GetSimpleGroupName(group);
                String path = Path.Combine(ServiceFactory.AppPath, group);

                lock (locks.GetOrAdd(path, new object()))
                {
                    try
                    {

                        if (!Directory.Exists(path))
                            Directory.CreateDirectory(path).Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                        path = path + "\\" + identifier + ".bin";

                        String objectType = "";

                        // For a list the element type is recorded, taken from the first item's
                        // runtime type, because the reader rebuilds a JSON array as List of that
                        // type; an array is an IList too and comes back as a List. An empty list
                        // records no type line: the file holds only "[]", which the reader takes
                        // as the type line, and it then returns null.
                        if (obj is System.Collections.IList)
                        {
                            var enumerator = ((System.Collections.IList)obj).GetEnumerator();
                            if (enumerator.MoveNext())
                                objectType = enumerator.Current.GetType().AssemblyQualifiedName + "\n";
                        }
                        else
                            objectType = obj.GetType().AssemblyQualifiedName + "\n";

                        objectType += JsonConvert.SerializeObject(obj);

                        // FileMode.Create truncates an existing file of the same name, so saving
                        // overwrites.
                        writer = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                        FreeUp(group);

                        // GetBytes emits no byte-order mark, so the file starts directly with the
                        // type line.
                        byte[] data = new System.Text.UTF8Encoding(true).GetBytes(objectType);

                        writer.Write(data, 0, data.Length);
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                    }
                    finally
                    {
                        if (writer != null)
                            writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Reads identifier.bin from the group folder in the layout AddBinaryFile writes and
        /// rebuilds the object from its type line and JSON. Returns null when the folder or file is
        /// missing, the file is empty, nothing follows the type line, or any step throws. The group
        /// is used as given, without GetSimpleGroupName.
        /// </summary>
        public object GetBinaryFile(String group, String identifier)
        {
            Stream reader = null;
            object obj = null;


            try
            {
                String path = ServiceFactory.AppPath + "\\" + group;

                if (Directory.Exists(path))
                {
                    FileInfo file = new FileInfo(path + "\\" + identifier + ".bin");
                    if (file.Exists)
                    {

                        String lockKey = file.FullName;
                        // Keyed by the file's full path, so two reads of one file through this
                        // instance do not overlap.
                        lock (locks.GetOrAdd(lockKey, new object()))
                        {
                            reader = new FileStream(lockKey, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                            if (reader.Length > 0)
                            {
                                // Disposing the StreamReader also closes the FileStream; the
                                // second Close in finally has no further effect.
                                using (StreamReader sr = new StreamReader(reader))
                                {
                                    String assemblyName = sr.ReadLine();
                                    String serializedStr = sr.ReadToEnd();

                                    if (!String.IsNullOrEmpty(serializedStr))
                                    {
                                        Type type = null;
                                        try
                                        {
                                            // Tries the bare type name first, which only resolves
                                            // for types in the calling assembly or mscorlib, then
                                            // the full assembly-qualified name. A null type makes
                                            // MakeGenericType throw, and that is logged and yields
                                            // null.
                                            type = Type.GetType(assemblyName.Split(',')[0], false);
                                            if (null == type)
                                                type = Type.GetType(assemblyName, false);

                                        }
                                        catch (Exception ex)
                                        {
                                            LOG.Error(ex);
                                        }
                                        // A JSON array is read as List<type>, which matches how
                                        // AddBinaryFile records the element type for lists.
                                        if (serializedStr.StartsWith("["))
                                            obj = JsonConvert.DeserializeObject(serializedStr, typeof(List<>).MakeGenericType(type));
                                        else
                                            obj = JsonConvert.DeserializeObject(serializedStr, type);

                                    }
                                }

                            }
                        }
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return obj;
        }


        /// <summary>
        /// Same reading steps as the group overload, for any path, with the type taken from the
        /// file's first line.
        /// </summary>
        public object GetBinaryFile(String filePath)
        {
            Stream reader = null;
            object obj = null;


            try
            {
                FileInfo file = new FileInfo(filePath);
                if (file.Exists)
                {

                    String lockKey = file.FullName;
                    lock (locks.GetOrAdd(lockKey, new object()))
                    {
                        reader = new FileStream(lockKey, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                        if (reader.Length > 0)
                        {
                            using (StreamReader sr = new StreamReader(reader))
                            {
                                String assemblyName = sr.ReadLine();
                                String serializedStr = sr.ReadToEnd();

                                if (!String.IsNullOrEmpty(serializedStr))
                                {
                                    Type type = null;
                                    try
                                    {
                                        type = Type.GetType(assemblyName.Split(',')[0], false);
                                        if (null == type)
                                            type = Type.GetType(assemblyName, false);

                                    }
                                    catch (Exception ex)
                                    {
                                        LOG.Error(ex);
                                    }
                                    if (serializedStr.StartsWith("["))
                                        obj = JsonConvert.DeserializeObject(serializedStr, typeof(List<>).MakeGenericType(type));
                                    else
                                        obj = JsonConvert.DeserializeObject(serializedStr, type);

                                }
                            }

                        }
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return obj;
        }

        /// <summary>
        /// Reads the same layout but uses the caller's type and ignores the stored type line. For a
        /// JSON array, type is the element type: passing List&lt;T&gt; gives
        /// List&lt;List&lt;T&gt;&gt;.
        /// </summary>
        public object GetBinaryFile(String filePath, Type type)
        {
            Stream reader = null;
            object obj = null;

            try
            {
                FileInfo file = new FileInfo(filePath);
                if (file.Exists)
                {

                    String lockKey = file.FullName;
                    lock (locks.GetOrAdd(lockKey, new object()))
                    {
                        reader = new FileStream(lockKey, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                        if (reader.Length > 0)
                        {
                            using (StreamReader sr = new StreamReader(reader))
                            {
                                // Read only to move past the type line.
                                String assemblyName = sr.ReadLine();
                                String serializedStr = sr.ReadToEnd();

                                if (!String.IsNullOrEmpty(serializedStr))
                                {
                                    if (serializedStr.StartsWith("["))
                                        obj = JsonConvert.DeserializeObject(serializedStr, typeof(List<>).MakeGenericType(type));
                                    else
                                        obj = JsonConvert.DeserializeObject(serializedStr, type);

                                }
                            }

                        }
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return obj;
        }



        /// <summary>
        /// Builds a path without touching the disk; ext is given without its dot. Example: group
        /// "Reports", identifier "a", ext "bin" gives AppPath\Reports\a.bin; a null group puts the
        /// file directly in AppPath.
        /// </summary>
        public String GetSystemFilePath(String group, String identifier, String ext)
        {
            String path = null;

            if (group != null)
                path = ServiceFactory.AppPath + "\\" + group + "\\" + identifier + "." + ext;
            else
                path = ServiceFactory.AppPath + "\\" + identifier + "." + ext;

            return path;
        }


        /// <summary>
        /// Group folder path in the same form the other methods build; its existence is not
        /// checked.
        /// </summary>
        public String GetSystemDirectoryPath(String group)
        {
            return ServiceFactory.AppPath + "\\" + group;


        }
        /// <summary>
        /// Deletes identifier.bin in the background with no callback.
        /// </summary>
        public void DeleteBinaryFile(String group, String identifier)
        {
            this.DeleteBinaryFile(group, identifier, null);
        }

        public void DeleteBinaryFile(String group, String identifier, System.Action action)
        {
            this.DeleteFile(group, identifier, "bin", action);
        }

        /// <summary>
        /// These overloads only choose the extension and callback; xml is the default, bin is used
        /// for binary files.
        /// </summary>
        public void DeleteFile(String group, String identifier)
        {
            this.DeleteFile(group, identifier, null);
        }

        public void DeleteFile(String group, String identifier, System.Action action)
        {
            this.DeleteFile(group, identifier, "xml", action);
        }

        /// <summary>
        /// Deletes group\identifier.ext on a background task without taking the directory lock.
        /// action runs on that worker thread only when the file existed and was deleted; a missing
        /// folder or file does nothing, and errors, including any from action, are logged.
        /// </summary>
        public void DeleteFile(String group, String identifier, String ext, System.Action action)
        {

            String path = ServiceFactory.AppPath + "\\" + group;


            Task.Factory.StartNew(() =>
            {
                if (Directory.Exists(path))
                {
                    try
                    {
                        FileInfo file = new FileInfo(path + "\\" + identifier + "." + ext);
                        if (file.Exists)
                        {
                            file.Delete();
                            if (action != null)
                                action();
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                    }
                }
            });
        }

        /// <summary>
        /// Loads identifier.xml with the XMLLogger cached for type; returns null when the folder or
        /// file is missing or reading throws.
        /// </summary>
        public object GetFile(String group, String identifier, Type type)
        {

            try
            {
                group = GetSimpleGroupName(group);
                String path = ServiceFactory.AppPath + "\\" + group;

                if (Directory.Exists(path))
                {
                    FileInfo file = new FileInfo(path + "\\" + identifier + ".xml");
                    if (file.Exists)
                    {
                        XMLLogger logger = GetLogger(type);
                        object obj = logger.Read(path + "\\" + identifier + ".xml");
                        logger.Close();
                        logger.Shutdown();

                        return obj;
                    }

                }


            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Reads every top-level file in the group folder, whatever its extension, newest first by
        /// creation time, with one XMLLogger. A file that fails to read is logged and skipped, so
        /// the list can be shorter than the file count; a missing folder gives an empty list, never
        /// null.
        /// </summary>
        public List<object> GetFiles(String group, Type type)
        {

            String path = ServiceFactory.AppPath + "\\" + group;
            List<object> objs = new List<object>();
            try
            {
                if (Directory.Exists(path))
                {
                    DirectoryInfo directory = new DirectoryInfo(path);
                    XMLLogger logger = GetLogger(type);

                    foreach (FileInfo file in directory.GetFiles().OrderByDescending(p => p.CreationTime).ToArray())
                    {
                        try
                        {
                            objs.Add(logger.Read(file.FullName));
                        }
                        catch (Exception ex)
                        {
                            LOG.Error(ex);
                        }

                    }

                    logger.Close();
                    logger.Shutdown();

                }

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return objs;

        }



        /// <summary>
        /// Loads an XML file from any path with the logger cached for type; returns null when the
        /// file is missing or reading throws.
        /// </summary>
        public object GetObject(String filePath, Type type)
        {

            try
            {
                if (File.Exists(filePath))
                {
                    FileInfo file = new FileInfo(filePath);
                    XMLLogger logger = GetLogger(type);
                    object obj = logger.Read(filePath);
                    logger.Close();
                    logger.Shutdown();

                    return obj;
                }

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Packs the group folder into a zip and returns the archive's path. A null fileName
        /// appends the group to the Backup path, so group "Data" gives AppPath\BackupData.zip, and
        /// creates the Backup folder if absent. The name is returned even when the group folder is
        /// missing or zipping failed, in which case the archive may not exist.
        /// </summary>
        public String ZipFiles(String group, String fileName)
        {
            try
            {
                String path = ServiceFactory.AppPath + "\\" + group;

                if (fileName == null)
                {
                    fileName = ServiceFactory.AppPath + "\\Backup" + group + ".zip";
                    if (!Directory.Exists(ServiceFactory.AppPath + "\\Backup"))
                        Directory.CreateDirectory(ServiceFactory.AppPath + "\\Backup");

                }

                if (Directory.Exists(path))
                {
                    DirectoryInfo directory = new DirectoryInfo(path);

                    // Each subfolder becomes a folder of the same name inside the zip. When there
                    // are no subfolders the group's own files are added under the group's folder
                    // name; next to subfolders they go at the zip's root.
                    List<DirectoryInfo> dirs = directory.GetDirectories().ToList();
                    if (dirs.Count == 0)
                        dirs.Add(directory);

                    using (ZipFile zip = new ZipFile())
                    {
                        // True only when subfolders exist, since otherwise dirs holds just the
                        // group folder itself.
                        if (dirs[0] != directory)
                            zip.AddFiles(directory.GetFiles().Select(f => f.FullName), "");
                        foreach (DirectoryInfo d in dirs)
                        {
                            foreach (FileInfo file in
                d.GetFiles().OrderByDescending(p => p.CreationTime).ToArray())
                            {
                                // Only each subfolder's direct files are added, under the
                                // subfolder's name; deeper levels are not included.
                                zip.AddFile(file.FullName, d.Name);
                            }
                        }
                        zip.Save(fileName);
                    }
                }



            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return fileName;
        }

        /// <summary>
        /// Extracts the archive at location into the group folder, or into AppPath itself when
        /// mergeRootFolder is true, overwriting existing files silently. Entry paths are kept
        /// relative to that target, so folders inside the archive become folders beneath it.
        /// </summary>
        public void UnZipFiles(String group, String location, bool mergeRootFolder = false)
        {

            try
            {
                String pathForRestore;

                if (mergeRootFolder)
                    pathForRestore = ServiceFactory.AppPath;
                else
                    pathForRestore = ServiceFactory.AppPath + "\\" + group;

                if (!Directory.Exists(ServiceFactory.AppPath + "\\Backup"))
                    Directory.CreateDirectory(ServiceFactory.AppPath + "\\Backup");

                if (!Directory.Exists(pathForRestore))
                    Directory.CreateDirectory(pathForRestore);


                using (ZipFile zip = ZipFile.Read(location))
                {
                    foreach (ZipEntry e in zip)
                    {
                        // Entries whose path would resolve outside the target, such as ones with
                        // .. segments or an absolute path, are logged and skipped.
                        if (!IsInsideFolder(pathForRestore, e.FileName))
                        {
                            LOG.Error("Skipping zip entry outside of restore folder:: " + e.FileName);
                            continue;
                        }
                        e.Extract(pathForRestore, ExtractExistingFileAction.OverwriteSilently);
                    }

                }

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }


        }

        /// <summary>
        /// Resolves the entry against the folder and checks the result still lies beneath it,
        /// ignoring case. The added trailing separator stops a sibling with a longer name from
        /// matching: for base C:\App\Data, C:\App\DataOld\x fails while C:\App\Data\x passes, and
        /// an entry ..\x.txt resolves to C:\App\x.txt and fails.
        /// </summary>
        private static bool IsInsideFolder(String baseFolder, String entryName)
        {
            String root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            String target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only when both the group folder and identifier.extension exist; extension is given
        /// without its dot.
        /// </summary>
        public bool FileExists(String group, String identifier, String extension)
        {
            String path = ServiceFactory.AppPath + "\\" + group;

            if (Directory.Exists(path))
            {
                FileInfo file = new FileInfo(path + "\\" + identifier + "." + extension);

                return File.Exists(file.FullName);

            }
            return false;

        }

        /// <summary>
        /// Checks the .xml file by default; BinaryFileExists checks .bin.
        /// </summary>
        public bool FileExists(String group, String identifier)
        {
            return this.FileExists(group, identifier, "xml");


        }
        public bool BinaryFileExists(String group, String identifier)
        {
            return this.FileExists(group, identifier, "bin");
        }
        /// <summary>
        /// Close, Shutdown and Start do nothing; the logger cache and lock map stay for the life of
        /// the instance.
        /// </summary>
        public void Close()
        {

        }

        public void Shutdown()
        {

        }

        public void Start()
        {

        }
    }
}
