/*
 * Packs diagnostic data for an issue report in steps meant to run in order. CollectData writes the
 * serialized history and host info, copies of the given files sorted into sub folders named by
 * their Type, and a text file of system and license values into an unencrypted folder below the
 * application path. EncryptData encrypts every file there with one random key into a matching
 * encrypted folder and stores that key RSA-encrypted beside them. CompressData zips the encrypted
 * folder and deletes both working folders, and UploadData posts the zip as Base64. Each step
 * rebuilds its paths from the folder argument, so callers must pass the same folder throughout;
 * the parameterless overloads all use DataCollectionFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;

namespace Dalteren.Common
{
    /// <summary>
    /// The IBaseService members are empty and all real work is in static methods, so callers never
    /// need an instance to collect or send data.
    /// </summary>
    public class IssueReportingService : IBaseService
    {
        #region Declaration

        /// <summary>
        /// One static logger is shared by every method; debug messages are only built when
        /// IsDebugEnabled is true.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(IssueReportingService));

        #endregion

        #region Service Implementations

        public void Close() { }

        public void Shutdown() { }

        public void Start() { }

        #endregion

        /// <summary>
        /// Collects the history, host information, system and license information and the given files into the unencrypted files folder
        /// </summary>
        /// <param name="folder">Folder below the application path that receives the data</param>
        /// <param name="filesInformation">Files to copy, with the sub folder they belong to</param>
        /// <param name="history">History to serialize</param>
        /// <param name="hostInfo">Host information to serialize</param>
        public static void CollectData(string folder, List<FileInformation> filesInformation, History history = null, HostInfo hostInfo = null)
        {
            // One try covers every step, so an exception anywhere is logged and the method returns
            // with the later steps undone, leaving a partly filled folder.
            try
            {
                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.Start); }
                var appPath = ServiceFactory.AppPath + @"\" + folder;

                if (!Directory.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);
                }
                else
                {
                    // For an existing folder only the files directly inside it are deleted; sub
                    // folders and their contents are kept.
                    Array.ForEach(Directory.GetFiles(appPath), File.Delete);
                }

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.UnencryptedFilesFolderCreationStart); }
                var unencryptedFilesFolderPath = appPath + @"\" + FileRootDirectories.UnencryptedFilesFolder;
                if (!Directory.Exists(unencryptedFilesFolderPath))
                {
                    Directory.CreateDirectory(unencryptedFilesFolderPath);
                }
                else
                {
                    Array.ForEach(Directory.GetFiles(unencryptedFilesFolderPath), File.Delete);
                }

                // history and hostInfo default to null and are handed to the serializer as given.
                var historyFilePath = unencryptedFilesFolderPath + @"\" + UnencryptedFileNames.HistoryFileName;
                var historyserializer = new XmlSerializer(typeof(History));
                var historyTextWriter = new FileStream(historyFilePath, FileMode.OpenOrCreate);
                historyserializer.Serialize(historyTextWriter, history);
                historyTextWriter.Close();

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.HostInfoFileCreationStart); }
                var hostInfoFilePath = unencryptedFilesFolderPath + @"\" + UnencryptedFileNames.HostInfoFileName;
                var hostInfoserializer = new XmlSerializer(typeof(HostInfo));
                var HostInfoTextWriter = new FileStream(hostInfoFilePath, FileMode.OpenOrCreate);
                hostInfoserializer.Serialize(HostInfoTextWriter, hostInfo);
                HostInfoTextWriter.Close();

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.OtherFileCreationStart); }
                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.OtherFilesCopyStart); }

                // Entries whose source file does not exist are skipped silently. For FilePath
                // C:\logs\app.log with Type Logs the copy lands at <unencrypted
                // folder>\Logs\app.log; CreateDirectory does nothing when the sub folder already
                // exists.
                filesInformation.ForEach(fileInformation =>
                {
                    var fileInfo = new FileInfo(fileInformation.FilePath);

                    if (fileInfo.Exists)
                    {
                        Directory.CreateDirectory(unencryptedFilesFolderPath + @"\" + fileInformation.Type);
                        var filePath = unencryptedFilesFolderPath + @"\" + fileInformation.Type + @"\" + fileInfo.Name;
                        System.IO.File.Copy(fileInfo.FullName, filePath);
                    }
                });

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.OtherFilesCopyEnd); }

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.SystemInformationCollectionStart); }
                // WriteAllLines puts each entry on its own line; the header constants split the
                // system and license sections, and the NewLine appended to the framework entry
                // leaves a blank line between them.
                var systemInfo = new List<string>();
                var sysInfo = new SystemInformation();
                systemInfo.Add(SystemLogger.SystemInformation);
                systemInfo.Add($"OS service pack: {SystemInformation.GetServicePack()}");
                systemInfo.Add($"OS version with bit: {sysInfo.GetOperatingSystemInfo()}");
                systemInfo.Add($"Screen size: {sysInfo.GetScreenSize()}");
                systemInfo.Add($"Frame work=4.5+: {sysInfo.Get45PlusFromRegistry()}{Environment.NewLine}");

                // Every subscription field is written as a name=value line so the report shows the
                // full license state.
                var licensedInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                systemInfo.Add(SystemLogger.LicensedInformation);
                systemInfo.Add($"appId={licensedInfo.AppId}");
                systemInfo.Add($"trialName={licensedInfo.TrialName}");
                systemInfo.Add($"status={licensedInfo.Status}");
                systemInfo.Add($"info={licensedInfo.Info}");
                systemInfo.Add($"licReqContact={licensedInfo.LicReqContact}");
                systemInfo.Add($"buyUrl={licensedInfo.BuyUrl}");
                systemInfo.Add($"valid={licensedInfo.IsValid}");
                systemInfo.Add($"trialLeft={licensedInfo.TrialLeft}");
                systemInfo.Add($"endsOn={licensedInfo.EndsOn}");
                systemInfo.Add($"quantity={licensedInfo.Quantity}");
                systemInfo.Add($"compId={licensedInfo.CompId}");
                systemInfo.Add($"currentCompId={licensedInfo.CurrentCompId}");
                systemInfo.Add($"customCompId={licensedInfo.CustomCompId}");
                systemInfo.Add($"currentCustomCompId={licensedInfo.CurrentCustomCompId}");
                systemInfo.Add($"version={licensedInfo.Version}");
                systemInfo.Add($"sign={licensedInfo.Sign}");
                systemInfo.Add($"expiredAt={licensedInfo.ExpiredAt}");


                File.WriteAllLines(unencryptedFilesFolderPath + @"\" + UnencryptedFileNames.LicensedAndSystemInformation, systemInfo);
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        /// <summary>
        /// Uses the default DataCollectionFolder, the same folder the parameterless EncryptData and
        /// CompressData read.
        /// </summary>
        public static void CollectData(List<FileInformation> filesInformation, History history, HostInfo hostInfo)
        {
            CollectData(FileRootDirectories.DataCollectionFolder, filesInformation, history, hostInfo);
        }

        public static void EncryptData(string folder)
        {
            try
            {
                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.EncryptionStart); }
                // Each call makes a new key, so the key file written below only fits the files
                // encrypted in this run.
                var key = RandomStringGenerator.RandomString();
                var appPath = ServiceFactory.AppPath + @"\" + folder;
                var unencryptedFilesFolderPath = appPath + @"\" + FileRootDirectories.UnencryptedFilesFolder;
                var encryptedFilesFolderPath = appPath + @"\" + FileRootDirectories.EncryptedFilesFolder;

                if (!Directory.Exists(encryptedFilesFolderPath))
                {
                    Directory.CreateDirectory(encryptedFilesFolderPath);
                }
                else
                {
                    Array.ForEach(Directory.GetFiles(encryptedFilesFolderPath), File.Delete);
                }

                // The files of the Type sub folders are encrypted into the same sub folders below
                // the encrypted folder. Every file is encrypted with the same random key.
                foreach (var file in Directory.GetFiles(unencryptedFilesFolderPath, "*", SearchOption.AllDirectories))
                {
                    // The source directory minus the unencrypted folder prefix gives the relative
                    // part: for <unencrypted>\Logs\a.log that is \Logs, so the output goes to
                    // <encrypted>\Logs. Files in the root give an empty suffix.
                    var outputFolder = encryptedFilesFolderPath + Path.GetDirectoryName(file).Substring(unencryptedFilesFolderPath.Length);
                    Directory.CreateDirectory(outputFolder);
                    AESEncryption.FileEncrypt(file, outputFolder, key);
                }

                // The random key is encrypted with RSA and written to the root of the encrypted
                // folder. This happens after the loop, so the key file is not itself
                // AES-encrypted, but it still ends up inside the zip.
                var encryptedKey = RSAEncryptor.Encrypt(key);
                System.IO.File.WriteAllText(encryptedFilesFolderPath + @"\" + UnencryptedFileNames.Key, encryptedKey);

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.EncryptionEnd); }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        public static void EncryptData()
        {
            EncryptData(FileRootDirectories.DataCollectionFolder);
        }

        /// <summary>
        /// The zip path is computed before the try, so it is returned even when zipping fails and
        /// may name a file that does not exist.
        /// </summary>
        public static string CompressData(string folder)
        {
            if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.CompressionStart); }
            var licensedInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            var appPath = ServiceFactory.AppPath + @"\" + folder;
            // The name is CurrentCompId, an underscore and the local time down to the second, so
            // runs at different seconds give different zip names.
            var zipFilePath = string.Format(@"{0}\{1}_{2}.zip", appPath, licensedInfo.CurrentCompId, DateTime.Now.ToString("yyyyMMddHHmmss"));
            var unencryptedFilesFolderPath = appPath + @"\" + FileRootDirectories.UnencryptedFilesFolder;
            var encryptedFilesFolderPath = appPath + @"\" + FileRootDirectories.EncryptedFilesFolder;

            try
            {
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    // DotNetZip stores entry names in Unicode only when they cannot be encoded in
                    // the default code page.
                    zip.UseUnicodeAsNecessary = true;
                    // the AddDirectory will add the files and sub folders within the specified folder
                    zip.AddDirectory(encryptedFilesFolderPath);
                    // The archive comment is a fixed label followed by the current date.
                    zip.Comment = "Northwind Data Co. " + DateTime.Now.ToString("yyyy-MMM-dd");
                    zip.Save(zipFilePath);
                }

                // The working folders are deleted only after Save succeeds; if zipping throws,
                // both stay on disk.
                var unencryptedDirectoryInfo = new DirectoryInfo(unencryptedFilesFolderPath);
                unencryptedDirectoryInfo.Delete(true);

                var encryptedDirectoryInfo = new DirectoryInfo(encryptedFilesFolderPath);
                encryptedDirectoryInfo.Delete(true);

                if (LOG.IsDebugEnabled) { LOG.Debug(SystemLogger.CompressionEnd); }
            }
            catch (Exception exp)
            {
                LOG.Error(exp);
            }

            return zipFilePath;
        }

        /// <summary>
        /// Uses DataCollectionFolder, matching the parameterless CollectData and EncryptData.
        /// </summary>
        public static string CompressData()
        {
            return CompressData(FileRootDirectories.DataCollectionFolder);
        }

        /// <summary>
        /// Posts the zip to the report server at the crash report's address, named by IssueFile;
        /// returns the server's answer, or null when it cannot be reached.
        /// </summary>
        public static string UploadData(string zipFilePath)
        {
            // The zip's file name is escaped into the IssueFile query value. The whole file is
            // read into memory and sent as Base64 text, which is about a third larger than the
            // zip.
            string url = CrashReportService.CrashReportURL + "?IssueFile=" + Uri.EscapeDataString(Path.GetFileName(zipFilePath));
            return ServiceFactory.HttpService.Post<string>(url, Convert.ToBase64String(File.ReadAllBytes(zipFilePath)), null, 1);
        }
    }

    /// <summary>
    /// Pairs a source file path with Type, which CollectData uses as the name of the sub folder
    /// that receives the copy.
    /// </summary>
    public class FileInformation
    {
        private string m_filePath;
        private string m_type;

        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }
}
