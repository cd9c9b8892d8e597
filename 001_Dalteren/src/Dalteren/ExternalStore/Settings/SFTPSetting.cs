/*
 * Holds SFTP host, port, user name, password and a private key file path, all as serializable
 * strings.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
    [Serializable]
    public class SFTPSetting
    {
        public string Host { get; set; }

        public string Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string PrivateKeyFilePath { get; set; }
    }
}
