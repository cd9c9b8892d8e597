/*
 * Gathers diagnostic data into a working folder under the application path, encrypts it and packs
 * it into a zip for an issue report. The three static steps share one folder layout: CollectData
 * fills an unencrypted subfolder, EncryptData writes an encrypted copy of every file there into an
 * encrypted subfolder, and CompressData zips the encrypted subfolder and then deletes both
 * subfolders. They must run in that order for the same folder name. Each overload without a folder
 * argument uses the default folder name, and every step logs exceptions instead of throwing them.
 */
using Ionic.Zip;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Dalteren.Common
{
    public class IssueReportingService : IBaseService
    {
        /// <summary>
        /// The IBaseService lifecycle methods do nothing; all work happens in the static methods,
        /// which need no instance.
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

		/// <summary>
		/// Shared by all static methods; debug messages are only built and written when debug
		/// logging is enabled.
		/// </summary>
		private static SystemLogger LOG = SystemLogger.getLogger(typeof(IssueReportingService));

		/// <summary>
		/// Any exception stops the remaining steps and is only logged, so a failure can leave the
		/// unencrypted folder half-filled with no signal to the caller.
		/// </summary>
		public static void CollectData(string folder, List<FileInformation> filesInformation, History history = null, HostInfo hostInfo = null)
		{
			try
			{
				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.CollectDataStartedMessage,
					ObfuscatedString.LogSource);

                string datFilesFolderPath = ServiceFactory.AppPath + ObfuscatedString.PathSeparator + folder;
                // Clearing removes only files directly inside the folder, not subfolders; the
                // unencrypted subfolder is cleared separately below.
                if (!Directory.Exists(datFilesFolderPath))
					Directory.CreateDirectory(datFilesFolderPath);
				else
					Array.ForEach(Directory.GetFiles(datFilesFolderPath), File.Delete);


				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.PreparingUnencryptedFolderMessage,
					ObfuscatedString.LogSource);
                var unencryptedFilesFolderPath = datFilesFolderPath + ObfuscatedString.UnencryptedFolder;
				// Emptying this folder first also guarantees the XML files below are created new,
				// so OpenOrCreate never leaves bytes from a longer earlier file behind.
				if (!Directory.Exists(unencryptedFilesFolderPath))
					Directory.CreateDirectory(unencryptedFilesFolderPath);
				else
					Array.ForEach(Directory.GetFiles(unencryptedFilesFolderPath), File.Delete);

				string historyFilePath = unencryptedFilesFolderPath + ObfuscatedString.HistoryFileName;
				XmlSerializer serializer = new XmlSerializer(typeof(History));
				FileStream fileStream = new FileStream(historyFilePath, FileMode.OpenOrCreate);
				serializer.Serialize(fileStream, history);
				fileStream.Close();

				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.HistorySavedMessage,
					ObfuscatedString.LogSource);

				string hostInfoFilePath = unencryptedFilesFolderPath + ObfuscatedString.HostInfoFileName;
				XmlSerializer hostInfoSerializer = new XmlSerializer(typeof(HostInfo));
				FileStream hostInfoFileStream = new FileStream(hostInfoFilePath, FileMode.OpenOrCreate);
				hostInfoSerializer.Serialize(hostInfoFileStream, hostInfo);
				hostInfoFileStream.Close();

				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.HostInfoSavedMessage,
					ObfuscatedString.LogSource);

				// Lines are gathered in memory and written in one call, so the text file appears
				// only after every system and license value was read successfully.
				List<string> systemInformationLines = new List<string>();
				// An instance is needed for the operating system, screen and framework queries,
				// while the service pack query is static.
				SystemInformation sysInfo = new SystemInformation();

				systemInformationLines.Add(ObfuscatedString.SystemInformationHeader);
				systemInformationLines.Add(string.Format(ObfuscatedString.ServicePackFormat, SystemInformation.GetServicePack()));
				systemInformationLines.Add(string.Format(ObfuscatedString.OperatingSystemFormat, sysInfo.GetOperatingSystemInfo()));
				systemInformationLines.Add(string.Format(ObfuscatedString.ScreenSizeFormat, sysInfo.GetScreenSize()));
				systemInformationLines.Add(string.Format(ObfuscatedString.FrameworkVersionFormat, sysInfo.Get45PlusFromRegistry(), Environment.NewLine));

				// The same subscription info is read again by CompressData to name the zip file.
				LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
				systemInformationLines.Add(ObfuscatedString.LicenseInformationHeader);
				systemInformationLines.Add(string.Format(ObfuscatedString.AppIdFormat, licenseInfo.AppId));
				systemInformationLines.Add(string.Format(ObfuscatedString.TrialNameFormat, licenseInfo.TrialName));
				systemInformationLines.Add(string.Format(ObfuscatedString.StatusFormat, licenseInfo.Status));
				systemInformationLines.Add(string.Format(ObfuscatedString.InfoFormat, licenseInfo.Info));
				systemInformationLines.Add(string.Format(ObfuscatedString.LicReqContactFormat, licenseInfo.LicReqContact));
				systemInformationLines.Add(string.Format(ObfuscatedString.BuyUrlFormat, licenseInfo.BuyUrl));
				systemInformationLines.Add(string.Format(ObfuscatedString.IsValidFormat, licenseInfo.IsValid));
				systemInformationLines.Add(string.Format(ObfuscatedString.TrialLeftFormat, licenseInfo.TrialLeft));
				systemInformationLines.Add(string.Format(ObfuscatedString.EndsOnFormat, licenseInfo.EndsOn));
				systemInformationLines.Add(string.Format(ObfuscatedString.QuantityFormat, licenseInfo.Quantity));
				systemInformationLines.Add(string.Format(ObfuscatedString.CompIdFormat, licenseInfo.CompId));
				systemInformationLines.Add(string.Format(ObfuscatedString.CurrentCompIdFormat, licenseInfo.CurrentCompId));
				systemInformationLines.Add(string.Format(ObfuscatedString.CustomCompIdFormat, licenseInfo.CustomCompId));
				systemInformationLines.Add(string.Format(ObfuscatedString.CurrentCustomCompIdFormat, licenseInfo.CurrentCustomCompId));
				systemInformationLines.Add(string.Format(ObfuscatedString.VersionFormat, licenseInfo.Version));
				systemInformationLines.Add(string.Format(ObfuscatedString.SignFormat, licenseInfo.Sign));
				systemInformationLines.Add(string.Format(ObfuscatedString.ExpiredAtFormat, licenseInfo.ExpiredAt));

				// Written into the unencrypted folder so EncryptData picks it up together with the
				// XML files and copied files.
				File.WriteAllLines(unencryptedFilesFolderPath + ObfuscatedString.SystemInformationFileName, systemInformationLines);

				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.SystemInformationSavedMessage,
					ObfuscatedString.LogSource);

				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.CopyingFilesMessage,
					ObfuscatedString.LogSource);
				// Entries whose path does not exist are skipped silently. A copy keeps the
				// original file name behind its Type and the separator, so a file of type log
				// named app.txt lands as log, separator, app.txt. Two entries with the same type
				// and file name make File.Copy throw, which ends the whole collection.
				filesInformation.ForEach(fileInformation =>
					{
						FileInfo fileInfo = new FileInfo(fileInformation.FilePath);
						if (fileInfo.Exists)
						{
							// Copy file to the location
							string copiedPath = unencryptedFilesFolderPath + ObfuscatedString.PathSeparator + fileInformation.Type + ObfuscatedString.TypeNameSeparator + fileInfo.Name;
							File.Copy(fileInfo.FullName, copiedPath);
						}
					});

				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.FilesCopiedMessage,
					ObfuscatedString.LogSource);

			}
			catch (Exception ex)
			{
				LOG.Error(ex);
			}
		}

		/// <summary>
		/// Same as the main overload with the default folder, but history and hostInfo must be
		/// passed explicitly.
		/// </summary>
		public static void CollectData(List<FileInformation> filesInformation, History history, HostInfo hostInfo)
		{
			CollectData(ObfuscatedString.DefaultFolder, filesInformation, history, hostInfo);
		}

		public static void EncryptData(string folder)
		{
			try
			{
				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.EncryptStartedMessage,
					ObfuscatedString.LogSource);

				// A fresh key per call, so every file in one report shares one key and different
				// reports never reuse it.
				string key = RandomStringGenerator.RandomString();
				string dataFilesFolderPath = ServiceFactory.AppPath + ObfuscatedString.PathSeparator + folder;
				string unencryptedFilesFolderPath = dataFilesFolderPath + ObfuscatedString.UnencryptedFolder;
				var encryptedFilesFolderPath = dataFilesFolderPath + ObfuscatedString.EncryptedFolder;
				if (!Directory.Exists(encryptedFilesFolderPath))
					Directory.CreateDirectory(encryptedFilesFolderPath);
				else
					Array.ForEach(Directory.GetFiles(encryptedFilesFolderPath), File.Delete);

				// Only files directly in the unencrypted folder are encrypted, which covers
				// everything CollectData writes, since it puts all files at that level.
				foreach (string file in Directory.GetFiles(unencryptedFilesFolderPath))
					AESEncryption.FileEncrypt(file, encryptedFilesFolderPath, key);

				// The key is stored only after passing through RSAEncryptor, and it goes into the
				// encrypted folder so the zip carries it alongside the files it protects.
				string publicKeyString = RSAEncryptor.Encrypt(key);

				File.WriteAllText(encryptedFilesFolderPath + ObfuscatedString.KeyFileName, publicKeyString);

				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.EncryptCompletedMessage,
					ObfuscatedString.LogSource);
			}
			catch (Exception ex)
			{
				LOG.Error(ex);
			}
		}

		public static void EncryptData()
		{
			EncryptData(ObfuscatedString.DefaultFolder);
		}

		public static string CompressData(string folder)
		{
			if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
				ObfuscatedString.CompressStartedMessage,
				ObfuscatedString.LogSource);
			// The zip name combines the folder path, the current computer id and the current time,
			// so repeated reports do not overwrite each other.
			LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
			string dataFilesFolderPath = ServiceFactory.AppPath + ObfuscatedString.PathSeparator + folder;

			string zipFile = string.Format(ObfuscatedString.ZipFileNameFormat, dataFilesFolderPath, licenseInfo.CurrentCompId, DateTime.Now);

			string unencryptedFilesFolderPath = dataFilesFolderPath + ObfuscatedString.UnencryptedFolder;
			string encryptedFilesFolderPath = dataFilesFolderPath + ObfuscatedString.EncryptedFolder;

			try
			{
				using (ZipFile zip = new ZipFile())
				{
					zip.UseUnicodeAsNecessary = true;
					// Only the encrypted folder is archived; the unencrypted copies never go into
					// the zip.
					zip.AddDirectory(encryptedFilesFolderPath);
					zip.Comment = ObfuscatedString.ZipComment + DateTime.Now.ToString(ObfuscatedString.ZipCommentDateFormat);
					zip.Save(zipFile);
				}
				// Both working subfolders are removed only after the zip was saved, so a failed
				// save leaves them in place; a second call without new collection and encryption
				// then fails because the encrypted folder is gone.
				new DirectoryInfo(unencryptedFilesFolderPath).Delete(true);
				new DirectoryInfo(encryptedFilesFolderPath).Delete(true);
				if (LOG.IsDebugEnabled) LOG.Debug(ObfuscatedString.LogFormat,
					ObfuscatedString.CompressCompletedMessage,
					ObfuscatedString.LogSource);
			}
			catch (Exception ex)
			{
				LOG.Error(ex);
			}

			// The computed path is returned whether or not the save succeeded, so callers cannot
			// tell from it that a zip exists.
			return zipFile;
		}

		/// <summary>
		/// Uses the default folder, matching the parameterless EncryptData and the default
		/// CollectData overload.
		/// </summary>
		public static string CompressData()
		{
			return CompressData(ObfuscatedString.DefaultFolder);
		}

	}
}
