namespace Dalteren.Common
{
    /// <summary>
    /// Names of the files that an issue report collects, and of its encrypted key.
    /// </summary>
    public class UnencryptedFileNames
    {
        public const string HistoryFileName = "History.xml";
        public const string HostInfoFileName = "HostInfo.xml";
        public const string LicensedAndSystemInformation = "LicensedAndSystemInformation.txt";
        public const string Key = "Key.txt";
    }
}
