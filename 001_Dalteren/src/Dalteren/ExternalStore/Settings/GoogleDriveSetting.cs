/*
 * Holds a Google Drive user name, password and folder as serializable strings.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
    [Serializable]
    public class GoogleDriveSetting
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public string Folder { get; set; }
    }
}
