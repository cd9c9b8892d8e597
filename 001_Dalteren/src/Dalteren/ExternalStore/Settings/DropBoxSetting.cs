/*
 * Serializable holder for a user name, password and folder. The properties read and write their
 * fields with no checks, so null or empty values pass through unchanged.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
    /// <summary>
    /// Runtime serialization copies the private fields, so renaming them changes the serialized
    /// form.
    /// </summary>
    [Serializable()]
    public class DropBoxSetting
    {
        private string username;
        private string password;
        private string folder;

        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
            }
        }

        public string Folder
        {
            get
            {
                return folder;
            }

            set
            {
                folder = value;
            }
        }
    }
}
