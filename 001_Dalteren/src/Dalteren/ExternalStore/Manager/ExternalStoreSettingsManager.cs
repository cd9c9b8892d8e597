/*
 * Saves and loads five kinds of settings objects through the shared FilePersistenceService reached
 * via Dalteren.Common.ServiceFactory, and keeps no state of its own. Each Save method passes its
 * object to AddEncryptFile under ConfigurationStrings.FolderName, with a file name constant for
 * that settings type. The matching Get method hands the same folder, the same constant and the
 * type to GetDecryptedFile. A Save and Get pair only meet when they use the same constant, so
 * changing one side, or giving two types one constant, breaks the round trip.
 */
using DalteRen.ExternalStore.Settings;

namespace DalteRen.ExternalStore.Manager
{
    public class ExternalStoreSettingsManager
    {

        #region GoogleDrive

        /// <summary>
        /// The object is passed straight through, and a null googleDriveSetting is not checked
        /// here.
        /// </summary>
        public static void SaveGoogleDriveSetting(GoogleDriveSetting googleDriveSetting)
        {
           
            Dalteren.Common.ServiceFactory.FilePersistenceService.AddEncryptFile(ConfigurationStrings.FolderName, ConfigurationStrings.GOOGLE_DRIVE_SETTING_FILE_NAME, googleDriveSetting);
        }


        public static GoogleDriveSetting GetGoogleDriveSetting()
        {
            // The as cast gives null instead of throwing when the loaded object is not a
            // GoogleDriveSetting, so callers should handle a null result.
            return Dalteren.Common.ServiceFactory.FilePersistenceService.GetDecryptedFile(ConfigurationStrings.FolderName, ConfigurationStrings.GOOGLE_DRIVE_SETTING_FILE_NAME, typeof(GoogleDriveSetting)) as GoogleDriveSetting;
        }

        #endregion

        #region DropBox

        public static void SaveDropBoxSetting(DropBoxSetting dropBoxSetting)
        {

            Dalteren.Common.ServiceFactory.FilePersistenceService.AddEncryptFile(ConfigurationStrings.FolderName, ConfigurationStrings.DROPBOX_SETTING_FILE_NAME, dropBoxSetting);
        }


        public static DropBoxSetting GetDropBoxSetting()
        {
            return Dalteren.Common.ServiceFactory.FilePersistenceService.GetDecryptedFile(ConfigurationStrings.FolderName, ConfigurationStrings.DROPBOX_SETTING_FILE_NAME, typeof(DropBoxSetting)) as DropBoxSetting;
        }

        #endregion

        #region FTP

        public static void SaveFTPSetting(FTPSetting ftpSetting)
        {

            Dalteren.Common.ServiceFactory.FilePersistenceService.AddEncryptFile(ConfigurationStrings.FolderName, ConfigurationStrings.FTP_SETTING_FILE_NAME, ftpSetting);
        }


        public static FTPSetting GetFTPSetting()
        {
            return Dalteren.Common.ServiceFactory.FilePersistenceService.GetDecryptedFile(ConfigurationStrings.FolderName, ConfigurationStrings.FTP_SETTING_FILE_NAME, typeof(FTPSetting)) as FTPSetting;
        }
        #endregion

        #region SFTP

        public static void SaveSFTPSetting(SFTPSetting sFTPSetting)
        {

            Dalteren.Common.ServiceFactory.FilePersistenceService.AddEncryptFile(ConfigurationStrings.FolderName, ConfigurationStrings.SFTP_SETTING_FILE_NAME, sFTPSetting);
        }


        public static SFTPSetting GetSFTPSetting()
        {
            // As with the other getters, a null result can come from the as cast when the stored
            // object is of another type.
            return Dalteren.Common.ServiceFactory.FilePersistenceService.GetDecryptedFile(ConfigurationStrings.FolderName, ConfigurationStrings.SFTP_SETTING_FILE_NAME, typeof(SFTPSetting)) as SFTPSetting;
        }
        #endregion
        
        #region Email Setting

        public static void SaveEmailSetting(EmailSetting emailSetting)
        {

            Dalteren.Common.ServiceFactory.FilePersistenceService.AddEncryptFile(ConfigurationStrings.FolderName, ConfigurationStrings.EMAIL_SETTING_FILE_NAME, emailSetting);
        }

        public static EmailSetting GetEmailSetting()
        {
            return Dalteren.Common.ServiceFactory.FilePersistenceService.GetDecryptedFile(ConfigurationStrings.FolderName, ConfigurationStrings.EMAIL_SETTING_FILE_NAME, typeof(EmailSetting)) as EmailSetting;
        }
        #endregion
    }

    
}
