namespace DalteRen.ExternalStore.Manager
{
    /// <summary>
    /// Folder and file names under which ExternalStoreSettingsManager keeps each store's settings.
    /// </summary>
    public static class ConfigurationStrings
    {
        public static string FolderName = "ExternalStore";

        public static string GOOGLE_DRIVE_SETTING_FILE_NAME = "GoogleDriveSetting";

        public static string DROPBOX_SETTING_FILE_NAME = "DropBoxSetting";

        public static string FTP_SETTING_FILE_NAME = "FTPSetting";

        public static string SFTP_SETTING_FILE_NAME = "SFTPSetting";

        public static string EMAIL_SETTING_FILE_NAME = "EmailSetting";
    }
}
