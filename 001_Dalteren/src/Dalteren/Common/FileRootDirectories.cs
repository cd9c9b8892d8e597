namespace Dalteren.Common
{
    /// <summary>
    /// Folders of an issue report: the folder below the application path, and its sub folders for
    /// the collected and the encrypted files.
    /// </summary>
    public class FileRootDirectories
    {
        public const string DataCollectionFolder = "DataCollection";
        public const string UnencryptedFilesFolder = "Unencrypted";
        public const string EncryptedFilesFolder = "Encrypted";
    }
}
