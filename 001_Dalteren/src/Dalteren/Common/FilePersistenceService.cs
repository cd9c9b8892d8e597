/*
 * Stores objects as files in per-group folders under ServiceFactory.AppPath and reads them back.
 * Objects are kept as XML through cached XMLLogger instances, as AES-encrypted XML in ".aes"
 * files, or as JSON with a leading type-name line in ".bin" files. AddFile, AddEncryptFile,
 * AddBinaryFile, GetFile, GetDecryptedFile, GetBinaryFile and DeleteFile normalize the group name,
 * while GetFiles, FileExists, ZipFiles, FreeUp and the path helpers use it as given. Writers
 * serialize on one lock object per directory path taken from the shared locks map. FreeUp (count
 * cap from a registered setting) and TrimBySize (megabyte cap) delete the oldest files, and
 * ZipFiles/UnZipFiles archive a group folder and restore it.
 */
namespace Dalteren.Common
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Serialization;
    using Ionic.Zip;
    using Newtonsoft.Json;

    public partial class FilePersistenceService : IBaseService
    {
        /// <summary>
        /// File count FreeUp keeps when no setting is registered for the group, and the count
        /// RegisteredGroup stores when none is given.
        /// </summary>
        private readonly int DEFAULT_NO_OF_FILES = 100;
        /// <summary>
        /// Lower bound on how many of the newest files TrimBySize keeps, even when fewer files
        /// already reach the size limit.
        /// </summary>
        private static int MINIMUM_HISTORY_SIZE = 4;
        /// <summary>
        /// Prefix of the settings key holding each group's file cap, built by GetGroupName.
        /// </summary>
        private readonly string SETTING_PREFIX = "#Storage_History_";
        /// <summary>
        /// One XMLLogger per serialized type, shared by all readers and writers; GetLogger guards
        /// every access with a lock on this dictionary.
        /// </summary>
        private Dictionary<Type, XMLLogger> xmlLoggers = new Dictionary<Type, XMLLogger>();
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(FilePersistenceService));
        /// <summary>
        /// One lock object per key, created on first use by GetOrAdd; writers key it by group
        /// directory, and the GetBinaryFile overloads key it by full file path.
        /// </summary>
        private ConcurrentDictionary<string, object> locks = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Keeps only the newest files of a group folder, up to the cap registered for the group
        /// (default 100); older ones are deleted on a background task, so the call returns before
        /// anything is removed.
        /// </summary>
        public void FreeUp(string group)
        {
            try
            {
                string path = ServiceFactory.AppPath + "/" + group;
                // The settings key is normalized, but the folder path above uses the group as
                // passed, so callers pass an already normalized name, as AddFile and AddBinaryFile
                // do.
                string noOfFilesStr = ServiceFactory.SettingsService.GetProperty(GetGroupName(group));
                int maxFiles = this.DEFAULT_NO_OF_FILES;
                if (noOfFilesStr != null)
                {
                    // A non-numeric setting throws here and is caught and logged by the outer
                    // catch, so no pruning is scheduled.
                    maxFiles = Convert.ToInt32(noOfFilesStr);
                }
                // This try only covers the setting lookup and starting the task; the deletion
                // itself runs later on the task.
                Task.Factory.StartNew(() =>
                {
                    if (Directory.Exists(path))
                    {
                        var _dirInfo = new DirectoryInfo(path);
                        // Sorted newest first, so every index from maxFiles upward is an older
                        // file. For example, with a cap of 100 and 103 files, indexes 100 to 102
                        // (the three oldest) are deleted.
                        FileInfo[] files = _dirInfo.GetFiles().OrderByDescending(f => f.CreationTime).ToArray();
                        if (maxFiles < files.Length)
                        {
                            for (int k = maxFiles; k < files.Length; k++)
                            {
                                files[k].Delete();
                            }
                        }
                    }
                });
            }
            catch (Exception e) { LOG.Error(e); }
        }

        /// <summary>
        /// Deletes the oldest top-level files of a group folder once the folder exceeds a megabyte
        /// limit from settings, keeping the newest files that fit plus at least
        /// MINIMUM_HISTORY_SIZE files. It runs synchronously and has no outer try.
        /// </summary>
        public void TrimBySize(string dataGroup)
        {
            // Uses the group name unnormalized, so the caller must pass the same folder name the
            // files were written under.
            var dirinfo = new System.IO.DirectoryInfo(ServiceFactory.FilePersistenceService.GetSystemDirectoryPath(dataGroup));
            if (dirinfo.Exists)
            {
                var historySizeLimitText = ServiceFactory.SettingsService.GetProperty(ConstantManager.API_History_Size_Limit_MB_Key);
                int historySizeLimit = 0;
                // A missing, unparsable or zero setting leaves 0, which falls back to 300 MB
                // below.
                int.TryParse(historySizeLimitText, out historySizeLimit);
                if (historySizeLimit == 0)
                {
                    historySizeLimit = 300;
                }
                // The cast to long before multiplying keeps large limits from overflowing int. For
                // example, 300 gives 314,572,800 bytes.
                long sizeLimitInByte = (long)historySizeLimit * 1024 * 1024;

                // The total includes subfolders recursively, though only files directly in this
                // folder are candidates for deletion.
                var currentSizeInByte = DirSize(dirinfo);
                if (currentSizeInByte > sizeLimitInByte)
                {
                    var fis = dirinfo.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
                    long totalSize = 0;
                    int fileIndex = 0;
                    // Counts the newest files until their running size reaches the limit, and
                    // includes the file that crosses it. For example, a 10 MB limit and
                    // newest-first sizes of 4,4,4,4,4 MB gives totals 4, 8, 12, which stops at
                    // fileIndex 3.
                    while (totalSize < sizeLimitInByte && fileIndex < fis.Length)
                    {
                        totalSize = totalSize + fis[fileIndex++].Length;
                    }
                    // Continuing the example, Max(4, 3) = 4 files are kept and only the fifth is
                    // deleted, so the minimum history can keep the folder above the limit.
                    var deleteFiles = fis.Skip(System.Math.Max(MINIMUM_HISTORY_SIZE, fileIndex)).ToArray();
                    if (deleteFiles != null && deleteFiles.Length > 0)
                    {
                        foreach (var fi in deleteFiles)
                        {
                            try
                            {
                                // A file that cannot be deleted, for example because it is in use,
                                // is silently skipped and the loop goes on.
                                fi.Delete();
                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Adds up file lengths in this folder and in all its subfolders, recursing depth first.
        /// </summary>
        private long DirSize(DirectoryInfo d)
        {
            long size = 0;
            size = FilesSize(d.GetFiles());
            foreach (DirectoryInfo di in d.GetDirectories())
            {
                size += DirSize(di);
            }
            return size;
        }

        private long FilesSize(FileInfo[] fis)
        {
            long size = 0;
            foreach (var fi in fis)
            {
                size += fi.Length;
            }
            return size;
        }

        /// <summary>
        /// Deletes every file directly in the group folder on a background task, leaving subfolders
        /// and the folder itself in place. The first failing delete ends the loop inside the task,
        /// and the catch below does not see that error.
        /// </summary>
        public void CleanAll(string group)
        {
            try
            {
                string path = ServiceFactory.AppPath + "/" + group;
                Task.Factory.StartNew(() =>
                {

                    if (Directory.Exists(path))
                    {
                        var _dirInfo = new DirectoryInfo(path);
                        FileInfo[] files = _dirInfo.GetFiles().OrderBy(p => p.CreationTime).ToArray();
                        foreach (FileInfo file in files)
                        {
                            file.Delete();
                        }
                    }
                });
            }
            catch (Exception e) { LOG.Error(e); }
        }

        /// <summary>
        /// Keeps the newest number files directly in the group folder and deletes the rest
        /// synchronously. For example, number 0 deletes all files. Files that fail to delete are
        /// skipped.
        /// </summary>
        public void Clean(string group, int number)
        {
            try
            {
                string path = ServiceFactory.AppPath + "/" + group;
                if (Directory.Exists(path))
                {
                    var _dirInfo = new DirectoryInfo(path);
                    FileInfo[] files = _dirInfo.GetFiles().OrderByDescending(p => p.CreationTime).ToArray().Skip(number).ToArray();
                    foreach (FileInfo file in files)
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception e) { LOG.Error(e); }
        }

        /// <summary>
        /// Registers the group with the default cap of 100 files for FreeUp.
        /// </summary>
        public void RegisteredGroup(string group)
        {
            this.RegisteredGroup(group, this.DEFAULT_NO_OF_FILES);
        }

        /// <summary>
        /// Maps a file name to an import format by case-insensitive suffix, checked in the order
        /// below. Any unmatched name is treated as CSV.
        /// </summary>
        public Dalteren.PRIVERIO.FileType GetFileType(string filePath)
        {
            var name = filePath.Trim().ToLower();
            if (name.EndsWith("txt"))        // CSV           =>  .txt
            {
                return Dalteren.PRIVERIO.FileType.CSV;
            }
            if (name.EndsWith(".csv"))        // CSV           =>  .csv
            {
                return Dalteren.PRIVERIO.FileType.CSV;
            }
            if (name.EndsWith(".xlsx"))        // Excel 2007    =>  .xlsx
            {
                return Dalteren.PRIVERIO.FileType.XLSX;
            }
            if (name.EndsWith(".xls"))     // Excel => .xls
            {
                return Dalteren.PRIVERIO.FileType.XLS;
            }
            if (name.EndsWith(".mdb"))     // Microsoft Access => .mdb
            {
                return Dalteren.PRIVERIO.FileType.MS_ACCESS;
            }
            if (name.EndsWith(".ofx"))      // Open Financial Exchange  => .ofx
            {
                return Dalteren.PRIVERIO.FileType.OFX;
            }
            if (name.EndsWith(".qif"))      // Quicken Interchange Format  => .qif
            {
                return Dalteren.PRIVERIO.FileType.QIF;
            }
            return Dalteren.PRIVERIO.FileType.CSV;   // CSV as default
        }

        /// <summary>
        /// Stores the cap as a string under the normalized settings key, so later FreeUp calls for
        /// this group read it back with Convert.ToInt32.
        /// </summary>
        public void RegisteredGroup(string group, int noOfFiles)
        {
            ServiceFactory.SettingsService.SetProperty(this.GetGroupName(group), string.Concat(noOfFiles));
        }

        /// <summary>
        /// Strips every case-sensitive "Config" before lowercasing, so "OrdersConfig" becomes the
        /// folder name "orders", but "ordersconfig" stays "ordersconfig".
        /// </summary>
        private string GetSimpleGroupName(string group)
        {
            group = group.Replace("Config", "");
            group = group.ToLower();
            return group;
        }

        /// <summary>
        /// Same normalization with SETTING_PREFIX added. For example, "OrdersConfig" gives
        /// "#Storage_History_orders".
        /// </summary>
        private string GetGroupName(string group)
        {
            group = group.Replace("Config", "");
            group = group.ToLower();
            return this.SETTING_PREFIX + group;
        }

        /// <summary>
        /// Loggers are cached per type. The lock is on the shared cache, so two threads cannot
        /// both create and add a logger for the same type. A failed Add is only logged, and the
        /// newly created logger is still returned.
        /// </summary>
        private XMLLogger GetLogger(Type type)
        {
            lock (xmlLoggers)
            {
                XMLLogger xmlLogger = null;
                // TryGetValue leaves xmlLogger null on a miss, which triggers creation below.
                xmlLoggers.TryGetValue(type, out xmlLogger);

                if (xmlLogger == null)
                {
                    xmlLogger = new XMLLogger(type);
                    try
                    {
                        xmlLoggers.Add(type, xmlLogger);
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                        LOG.Error("A path: " + type.ToString());
                    }
                }

                return xmlLogger;
            }
        }

        public void AddFile(string group, string identifier, object obj)
        {
            this.AddFile(group, identifier, obj, null);
        }

        /// <summary>
        /// Serializes obj to XML in memory, encrypts the text with AESEncryption and writes it
        /// synchronously as "&lt;identifier&gt;.aes" in the normalized group folder. Errors are
        /// logged, not thrown.
        /// </summary>
        public void AddEncryptFile(string group, string identifier, object obj)
        {
                Stream stream = null;
                try
                {
                    StringWriter textWriter = new StringWriter();
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    // UTF-16 without a byte order mark; writing to a StringWriter gives a utf-16
                    // declaration, which GenerateStreamFromString matches when the text is read
                    // back.
                    XmlWriterSettings xmlSettings = new XmlWriterSettings
                    {
                        Encoding = new UnicodeEncoding(false, false),
                        Indent = false,
                        OmitXmlDeclaration = false
                    };

                    XmlWriter writer = XmlWriter.Create(textWriter, xmlSettings);
                    serializer.Serialize(writer, obj);
                    string encryptedText = AESEncryption.EncryptText(textWriter.ToString());

                    group = this.GetSimpleGroupName(group);
                    string path = Path.Combine(ServiceFactory.AppPath, group);

                    // Serializes writers to the same group directory; a new folder is created
                    // hidden.
                    lock (locks.GetOrAdd(path, new object()))
                    {
                        try
                        {
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo d = Directory.CreateDirectory(path);
                                d.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                            }

                            path = path + "/" + identifier + ".aes";
                            // WriteAllText replaces any existing file with the same identifier.
                            File.WriteAllText(path, encryptedText);
                        }
                        catch (Exception e) { LOG.Error(e); }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                    }
                }
                catch (Exception e) { LOG.Error(e); }
        }

        /// <summary>
        /// Reverses AddEncryptFile. It reads the ".aes" text, decrypts it and deserializes it with
        /// the cached logger for the given type. It returns null when the folder or file is missing
        /// or any step throws.
        /// </summary>
        public object GetDecryptedFile(string group, string identifier, System.Type type)
        {
            try
            {
                group = this.GetSimpleGroupName(group);
                string path = ServiceFactory.AppPath + "/" + group;
                if (Directory.Exists(path) && (new FileInfo(path + "/" + identifier + ".aes").Exists))
                {
                    XMLLogger xmlLogger = this.GetLogger(type);
                    string encryptedText = System.IO.File.ReadAllText(path + "/" + identifier + ".aes");
                    string decryptedText = AESEncryption.DecryptText(encryptedText);
                    object obj;

                    using (Stream stream = this.GenerateStreamFromString(decryptedText))
                    {
                        obj = xmlLogger.Read(stream);
                    }
                    // The cached logger is closed and shut down after each read, as in GetFile,
                    // GetFiles and GetObject.
                    xmlLogger.Close();
                    xmlLogger.Shutdown();
                    return obj;
                }
            }
            catch (Exception e) { LOG.Error(e); }
            return null;
        }

        /// <summary>
        /// The text is written as UTF-16 with a byte order mark, matching the declaration written
        /// by AddEncryptFile. The caller owns the returned stream, which is rewound to position 0.
        /// </summary>
        private Stream GenerateStreamFromString(string text)
        {
            MemoryStream stream = new MemoryStream();
            // The StreamWriter is not disposed, because disposing it would also close the
            // MemoryStream being returned.
            StreamWriter writer = new StreamWriter(stream, new UnicodeEncoding(false, true));
            writer.Write(text);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Binds a type by its name alone in the executing assembly and ignores the assembly name
        /// stored in the payload.
        /// </summary>
        private sealed class PreMergeToMergedDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Assembly currentAssembly = typeof(FilePersistenceService).Assembly;
                Type typeToDeserialize = currentAssembly.GetType(typeName);
                string executingAssemblyName = Assembly.GetExecutingAssembly().FullName;
                return Type.GetType(String.Format("{0}, {1}", typeName, executingAssemblyName));
            }
        }

        /// <summary>
        /// Binds a type by name by trying the given assembly first, then its referenced assemblies
        /// when searchInDlls is set. It returns the first match, or null.
        /// </summary>
        private sealed class SearchAssembliesBinder : SerializationBinder
        {
            private readonly bool _searchInDlls;
            private readonly Assembly _currentAssembly;

            public SearchAssembliesBinder(Assembly currentAssembly, bool searchInDlls)
            {
                _currentAssembly = currentAssembly;
                _searchInDlls = searchInDlls;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                var assemblies = new List<AssemblyName>();
                assemblies.Add(_currentAssembly.GetName());
                if (_searchInDlls)
                {
                    assemblies.AddRange(_currentAssembly.GetReferencedAssemblies());
                }
                Type typeToDeserialize = null;
                foreach (AssemblyName an in assemblies)
                {
                    try
                    {
                        // A failed lookup in one assembly is logged and the search moves on to the
                        // next.
                        typeToDeserialize = GetTypeToDeserialize(typeName, an);
                    }
                    catch (Exception ex)
                    {
                        FilePersistenceService.LOG.Error(ex);
                    }
                    if (typeToDeserialize != null)
                    {
                        FilePersistenceService.LOG.Error("Matched assembly is: " + an.Name + " Type is: " + typeToDeserialize.Name);
                        return typeToDeserialize;
                    }
                }
                return null;
            }

            private static Type GetTypeToDeserialize(string typeName, AssemblyName an)
            {
                // Type.GetType with an assembly-qualified name loads that assembly if needed and
                // returns null rather than throwing when the type is absent.
                return Type.GetType(String.Format("{0}, {1}", typeName, an.FullName));
            }
        }

        /// <summary>
        /// Writes obj as "&lt;identifier&gt;.xml" on a background task and then runs action, if
        /// any, on that task while still holding the directory lock. The logger is resolved on the
        /// calling thread, so a failure there is logged here, while errors inside the task are not.
        /// </summary>
        public void AddFile(string group, string identifier, object obj, System.Action action)
        {
            try
            {
                group = this.GetSimpleGroupName(group);
                string path = ServiceFactory.AppPath + "/" + group;
                XMLLogger xmlLogger = this.GetLogger(obj.GetType());
                Task.Factory.StartNew(() =>
                {
                    lock (locks.GetOrAdd(path, new object()))
                    {
                        // FreeUp only schedules its pruning on another task, so pruning runs
                        // outside this lock and may overlap the write below.
                        FreeUp(group);
                        if (!Directory.Exists(path))
                        {
                            DirectoryInfo d = Directory.CreateDirectory(path);
                            d.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                        }

                        xmlLogger.Write(obj, path + "/" + identifier + ".xml");
                        if (action != null)
                        {
                            action();
                        }
                    }
                });
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        /// <summary>
        /// Saves obj as JSON in "&lt;identifier&gt;.bin", preceded by its assembly-qualified type
        /// name and ENCRYPTION_DELIMITER so that readers can rebuild the type. A null obj writes
        /// nothing, and errors are logged.
        /// </summary>
        public void AddBinaryFile(string group, string identifier, object obj)
        {
                Stream stream = null;
                try
                {
                    if (obj == null)
                    {
                        return;
                    }
                    group = this.GetSimpleGroupName(group);
                    string path = System.IO.Path.Combine(ServiceFactory.AppPath, group);
                    lock (locks.GetOrAdd(path, new object()))
                    {
                        try
                        {
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo d = Directory.CreateDirectory(path);
                                d.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                            }

                            path = path + "/" + identifier + ".bin";

                            string type = "";
                            // For lists, the element type of the first item is recorded, and
                            // readers turn "[...]" JSON back into a List of that type. An empty
                            // list records no type, so the file holds only "[]", which
                            // GetBinaryFile reads as its header line and then returns null.
                            if (obj is IList)
                            {
                                var it = ((IList)obj).GetEnumerator();
                                if (it.MoveNext())
                                {
                                     type = it.Current.GetType().AssemblyQualifiedName  + ENCRYPTION_DELIMITER;
                                }
                            }
                            else
                            {
                                type = obj.GetType().AssemblyQualifiedName + ENCRYPTION_DELIMITER;

                            }
                            string json = type + JsonConvert.SerializeObject(obj);

                            // FileMode.Create truncates an existing file. FileShare.ReadWrite lets
                            // readers open it while it is being written.
                            stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                            FreeUp(group);
                            // The true flag only affects GetPreamble; GetBytes writes no byte
                            // order mark, so the file starts directly with the type name.
                            Byte[] info = new UTF8Encoding(true).GetBytes(json);
                            stream.Write(info, 0, info.Length);
                        }
                        catch (Exception e) { LOG.Error(e); }
                        finally
                        {

                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                    }
                }
                catch (Exception e) { LOG.Error(e); }
        }

        /// <summary>
        /// The group is normalized the same way as in AddBinaryFile, so names passed to both
        /// resolve to the same folder.
        /// </summary>
        public object GetBinaryFile(string group, string identifier)
        {
            Stream stream = null;
            object obj = null;
            try
            {
                group = this.GetSimpleGroupName(group);
                string path = ServiceFactory.AppPath + "/" + group;
                if (Directory.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path + "/" + identifier + ".bin");
                    if (fileInfo.Exists)
                    {
                        var fullName = fileInfo.FullName;
                        // Lock keyed by the file's full path; AddBinaryFile locks on the group
                        // directory path instead.
                        lock (locks.GetOrAdd(fullName, new object()))
                        {
                            stream = new FileStream(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                            if (stream.Length > 0)
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    // The first line holds the type name written by AddBinaryFile;
                                    // the rest is the JSON body.
                                    var typeText = reader.ReadLine();
                                    string json = reader.ReadToEnd();
                                    // An empty body, as for a file holding only a header, leaves
                                    // obj null.
                                    if (!String.IsNullOrEmpty(json))
                                    {

                                        Type type=null;
                                        try
                                        {
                                            // Tries the full type name before the first comma,
                                            // then the whole assembly-qualified text. For example,
                                            // "Dalteren.X, Dalteren, Version=..." is tried first
                                            // as "Dalteren.X", which Type.GetType resolves only in
                                            // the calling assembly or mscorlib.
                                            type = Type.GetType(typeText.Split(new[] { "," }, StringSplitOptions.None)[0], false);
                                            if (null == type)
                                            {
                                                type = Type.GetType(typeText, false);

                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            LOG.Error(e);
                                        }
                                        // A body starting with "[" is read as a List of the
                                        // recorded type, matching the list handling in
                                        // AddBinaryFile.
                                        if (json.StartsWith("["))
                                        {
                                            obj = (IList)JsonConvert.DeserializeObject(json, typeof(List<>).MakeGenericType(new[] { type }));
                                        }
                                        else
                                        {
                                            obj = JsonConvert.DeserializeObject(json, type);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) { LOG.Error(e); }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return obj;
        }

        /// <summary>
        /// Same reading as GetBinaryFile(group, identifier), but for any file path rather than a
        /// group and identifier.
        /// </summary>
        public Object GetBinaryFile(string filePath)
        {
            Stream stream = null;
            object obj = null;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    var fullName = fileInfo.FullName;
                    lock (locks.GetOrAdd(fullName, new object()))
                    {
                        stream = new FileStream(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                        if (stream.Length > 0)
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                var typeText = reader.ReadLine();
                                string json = reader.ReadToEnd();
                                if (!String.IsNullOrEmpty(json))
                                {


                                    Type type= null;
                                    try
                                    {
                                        type = Type.GetType(typeText.Split(new[] {","}, StringSplitOptions.None)[0],
                                            false);
                                        if (null == type)
                                        {
                                            type = Type.GetType(typeText,
                                                false);

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        LOG.Error(e);
                                    }
                                    if (json.StartsWith("["))
                                    {
                                        obj = (IList) JsonConvert.DeserializeObject(json,
                                            typeof(List<>).MakeGenericType(new[] {type}));
                                    }
                                    else
                                    {
                                        obj = JsonConvert.DeserializeObject(json, type);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) { LOG.Error(e); }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads a ".bin"-format file using the caller's type; the stored type line is read only to
        /// skip it.
        /// </summary>
        public Object GetBinaryFile(string filePath, System.Type type)
        {
            Stream stream = null;
            Object obj = null;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    var fullName = fileInfo.FullName;
                    lock (locks.GetOrAdd(fullName, new object()))
                    {
                        stream = new FileStream(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                        if (stream.Length > 0)
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                var typeText = reader.ReadLine();
                                string json = reader.ReadToEnd();
                                if (!String.IsNullOrEmpty(json))
                                {

                                     
                                        if (json.StartsWith("["))
                                        {
                                            obj = (IList)JsonConvert.DeserializeObject(json, typeof(List<>).MakeGenericType(new[] { type }));
                                        }
                                        else
                                        {
                                            obj = JsonConvert.DeserializeObject(json, type);
                                        }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) { LOG.Error(e); }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return obj;
        }

        /// <summary>
        /// Builds a path under AppPath without normalizing the group; a null group puts the file
        /// directly in AppPath. For example, group "orders", identifier "a" and ext "bin" give
        /// AppPath + "/orders/a.bin".
        /// </summary>
        public string GetSystemFilePath(string group, string identifier, string ext)
        {
            string path = null;
            if (group != null)
            {
                path = ServiceFactory.AppPath + "/" + group + "/" + identifier + "." +  ext;
            }
            else
            {
                path = ServiceFactory.AppPath + "/" + identifier + "." + ext;
            }
            return path;
        }
        /// <summary>
        /// The group is used as given, so "OrdersConfig" here does not reach the "orders" folder
        /// that AddFile writes to.
        /// </summary>
        public string GetSystemDirectoryPath(string group)
        {
            var path = ServiceFactory.AppPath + "/" + group;
            return path;
        }

        /// <summary>
        /// Deletes "&lt;identifier&gt;.bin" through the shared background delete.
        /// </summary>
        public void DeleteBinaryFile(string group, string identifier)
        {
            this.DeleteBinaryFile(group, identifier, null);
        }

        public void DeleteBinaryFile(string group, string identifier, System.Action action)
        {
            this.DeleteFile(group, identifier, "bin", action);
        }

        /// <summary>
        /// Deletes "&lt;identifier&gt;.xml" through the shared background delete.
        /// </summary>
        public void DeleteFile(string group, string identifier)
        {
            this.DeleteFile(group, identifier, null);
        }

        public void DeleteFile(string group, string identifier, System.Action action)
        {
            this.DeleteFile(group, identifier, "xml", action);
        }

        /// <summary>
        /// Runs on a background task. The action is called only when the file existed and was
        /// deleted, and delete errors are logged. The group is normalized the same way as in
        /// AddFile and AddBinaryFile, so names passed to them resolve to the same folder.
        /// </summary>
        public void DeleteFile(string group, string identifier, string ext, System.Action action)
        {
            group = this.GetSimpleGroupName(group);
            string path = ServiceFactory.AppPath + "/" + group;
            Task.Factory.StartNew(() =>
            {
                if (Directory.Exists(path))
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(path + "/" + identifier + "." +  ext);
                        if (fileInfo.Exists)
                        {
                            fileInfo.Delete();
                            if (action != null)
                            {
                                action();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LOG.Error(e);
                    }
                }
            });
        }

        /// <summary>
        /// Reads "&lt;identifier&gt;.xml" from the normalized group folder with the cached logger
        /// for the given type. It returns null when the folder or file is missing or reading fails.
        /// </summary>
        public object GetFile(string group, string identifier, Type type)
        {
            try
            {
                group = this.GetSimpleGroupName(group);
                string path = ServiceFactory.AppPath + "/" + group;
                if (Directory.Exists(path) && (new FileInfo(path + "/" + identifier + ".xml").Exists))
                {
                    XMLLogger xmlLogger = this.GetLogger(type);
                    object obj = xmlLogger.Read(path + "/" + identifier + ".xml");
                    xmlLogger.Close();
                    xmlLogger.Shutdown();
                    return obj;
                }
            }
            catch (Exception e) { LOG.Error(e); }
            return null;
        }

        /// <summary>
        /// Reads every file in the folder, newest first, whatever its extension, with one logger
        /// for the given type. Files that fail to read are logged and skipped. A missing folder
        /// gives an empty list, and the group is not normalized.
        /// </summary>
        public List<Object> GetFiles(string group, System.Type type)
        {
            string path = ServiceFactory.AppPath + "/" + group;
            List<object> arrayList = new List<object>();
            try
            {
                if (Directory.Exists(path))
                {
                    var _dirInfo = new DirectoryInfo(path);
                    FileInfo[] files = _dirInfo.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
                    XMLLogger xmlLogger = this.GetLogger(type);
                    foreach (var file in files)
                    {
                        try
                        {
                            arrayList.Add(xmlLogger.Read(file.FullName));
                        }
                        catch (Exception e)
                        {
                            LOG.Error(e);
                        }
                    }
                    xmlLogger.Close();
                    xmlLogger.Shutdown();
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return arrayList;
        }

        /// <summary>
        /// Reads an XML file at any path with the cached logger for the type. It returns null when
        /// the file is missing or reading fails.
        /// </summary>
        public object GetObject(string filePath, Type type)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    XMLLogger xmlLogger = this.GetLogger(type);
                    object obj = xmlLogger.Read(filePath);
                    xmlLogger.Close();
                    xmlLogger.Shutdown();
                    return obj;
                }
            }
            catch (Exception e) { LOG.Error(e); }
            return null;
        }

        /// <summary>
        /// Zips a group folder and returns the zip path, by default AppPath/tmp/&lt;group&gt;.zip.
        /// The path is returned even when the folder is missing or zipping fails, in which case no
        /// archive may exist.
        /// </summary>
        public string ZipFiles(string group, string fileName)
        {
            try
            {
                string filesToZip = ServiceFactory.AppPath + "/" + group;
                if (fileName == null)
                {
                    fileName = ServiceFactory.AppPath + "/tmp/" + group + ".zip";
                    if (!Directory.Exists(ServiceFactory.AppPath + "/tmp"))
                    {
                        Directory.CreateDirectory(ServiceFactory.AppPath + "/tmp");
                    }
                }
                if (Directory.Exists(filesToZip))
                {
                    var _dirInfo = new DirectoryInfo(filesToZip);
                    // When the folder has subfolders, only their files are zipped, each under its
                    // subfolder's name, and files directly in the group folder are left out.
                    // Otherwise the folder's own files go in under its name. For example,
                    // "reports" with no subfolders yields entries such as "reports/a.xml".
                    List<DirectoryInfo> dirs = _dirInfo.GetDirectories().ToList();
                    if (dirs.Count == 0)
                    {
                        dirs.Add(_dirInfo);
                    }
                    using (ZipFile zip = new ZipFile())
                    {
                        foreach (var dir in dirs)
                        {
                            FileInfo[] files = dir.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
                            for (int k = 0; k < files.Length; k++)
                            {
                                zip.AddFile(files[k].FullName, dir.Name);
                            }
                        }
                        zip.Save(fileName);
                    }
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return fileName;
        }

        /// <summary>
        /// Extracts a zip into the group folder, or into AppPath itself when mergeRootFolder is
        /// set, overwriting existing files. Entries from ZipFiles carry a folder prefix, so
        /// "orders/x.xml" lands in AppPath/orders/x.xml when merging and in
        /// AppPath/orders/orders/x.xml otherwise.
        /// </summary>
        public void UnZipFiles(string group, string location, bool mergeRootFolder = false)
        {
            try
            {
                string extractPath = mergeRootFolder ? ServiceFactory.AppPath : ServiceFactory.AppPath + "/" + group;
                if (!Directory.Exists(ServiceFactory.AppPath + "/tmp"))
                {
                    Directory.CreateDirectory(ServiceFactory.AppPath + "/tmp");
                }

                if (!Directory.Exists(extractPath))
                {
                    Directory.CreateDirectory(extractPath);
                }

                using (ZipFile zip = Ionic.Zip.ZipFile.Read(location))
                {
                    foreach (ZipEntry e in zip)
                    {
                        // Entries whose resolved path leaves the extract folder, such as "../x",
                        // are logged and not extracted.
                        if (!IsWithinFolder(extractPath, e.FileName))
                        {
                            LOG.Error("Skipped zip entry outside extract folder: " + e.FileName);
                            continue;
                        }
                        e.Extract(extractPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        /// <summary>
        /// Resolves the entry against the folder and checks that the result still lies under it,
        /// ignoring case.
        /// </summary>
        private static bool IsWithinFolder(string folder, string entryName)
        {
            // Adding the trailing separator means a folder such as "C:\app2" does not count as
            // inside "C:\app".
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Path.GetFullPath collapses ".." segments. For example, base "C:\app\" with entry
            // "../x" resolves to "C:\x", which fails the prefix check.
            string targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The group and extension are used as given, without normalization. The call returns true
        /// only when both the folder and "&lt;identifier&gt;.&lt;extension&gt;" exist.
        /// </summary>
        public bool FileExists(string group, string identifier, string extension)
        {
            string path = ServiceFactory.AppPath + "/" + group;
            return Directory.Exists(path) && File.Exists(new FileInfo(path + "/" + identifier + "." +  extension).FullName);
        }

        public bool FileExists(string group, string identifier)
        {
            return this.FileExists(group, identifier, "xml");
        }

        public bool BinaryFileExists(string group, string identifier)
        {
            return this.FileExists(group, identifier, "bin");
        }

        /// <summary>
        /// IBaseService lifecycle members have no work here; the service needs no start or shutdown
        /// steps.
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
