/*
 * Saves and loads five kinds of external-store settings, each through a static save/get pair that
 * passes SettingsFile.fileName, a fixed key string and the object to FilePersistenceService. All
 * five share that one file, so the key string is what keeps each settings type apart, and a save
 * and its matching get must use the same key. Each getter also passes the expected type and then
 * narrows the result with "as".
 */
using DalteRen.ExternalStore.Settings;

namespace DalteRen.ExternalStore.Manager
{
    public class ExternalStoreSettingsManager
    {
        public static void SaveGoogleDriveSetting(GoogleDriveSetting googleDriveSetting)
        {
            // This key must stay identical to the one in GetGoogleDriveSetting, or a saved setting
            // can no longer be found under it.
            FilePersistenceService.AddEncryptFile(SettingsFile.fileName, "GoogleDriveSetting", googleDriveSetting);
        }

        public static GoogleDriveSetting GetGoogleDriveSetting()
        {
            // The "as" cast turns a null result, or one of another type, into null instead of
            // throwing, so callers must check for null.
            return FilePersistenceService.GetDecryptedFile(SettingsFile.fileName, "GoogleDriveSetting", typeof(GoogleDriveSetting)) as GoogleDriveSetting;
        }

        public static void SaveDropBoxSetting(DropBoxSetting dropBoxSetting)
        {
            FilePersistenceService.AddEncryptFile(SettingsFile.fileName, "DropBoxSetting", dropBoxSetting);
        }

        public static DropBoxSetting GetDropBoxSetting()
        {
            return FilePersistenceService.GetDecryptedFile(SettingsFile.fileName, "DropBoxSetting", typeof(DropBoxSetting)) as DropBoxSetting;
        }

        public static void SaveFTPSetting(FTPSetting ftpSetting)
        {
            FilePersistenceService.AddEncryptFile(SettingsFile.fileName, "FTPSetting", ftpSetting);
        }

        public static FTPSetting GetFTPSetting()
        {
            return FilePersistenceService.GetDecryptedFile(SettingsFile.fileName, "FTPSetting", typeof(FTPSetting)) as FTPSetting;
        }

        public static void SaveSFTPSetting(SFTPSetting sFTPSetting)
        {
            FilePersistenceService.AddEncryptFile(SettingsFile.fileName, "SFTPSetting", sFTPSetting);
        }

        public static SFTPSetting GetSFTPSetting()
        {
            return FilePersistenceService.GetDecryptedFile(SettingsFile.fileName, "SFTPSetting", typeof(SFTPSetting)) as SFTPSetting;
        }

        public static void SaveEmailSetting(EmailSetting emailSetting)
        {
            FilePersistenceService.AddEncryptFile(SettingsFile.fileName, "EmailSetting", emailSetting);
        }

        public static EmailSetting GetEmailSetting()
        {
            return FilePersistenceService.GetDecryptedFile(SettingsFile.fileName, "EmailSetting", typeof(EmailSetting)) as EmailSetting;
        }
    }
}
