/*
 * Holds FTP host, port, user name and password as strings, port included, marked Serializable.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
    [Serializable]
    public class FTPSetting
    {
        public string Host { get; set; }

        public string Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
