/*
 * Plain data classes holding connection details for external stores, marked [Serializable] so the
 * runtime's serializers accept them.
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

    [Serializable]
    public class SFTPSetting
    {
        public string Host { get; set; }

        /// <summary>
        /// Port is kept as text, and nothing here checks that it holds a number.
        /// </summary>
        public string Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string PrivateKeyFilePath { get; set; }
    }
}
