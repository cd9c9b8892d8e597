/*
 * Holds proxy host, port and credentials as plain strings, in a type marked serializable.
 */
using System;
namespace Dalteren.PRIVERIO {   
    [Serializable]
    public class NetworkSetting {
        public string ProxyHost { get; set; }
        public string ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }

    }
}
