namespace Dalteren.Common
{
    /// <summary>
    /// The shared constants that the services, the host connection and the import read.
    /// </summary>
    public static class Constants
    {
        /// <summary>What QBSessionManager.OpenQBConnection returns once a session is open.</summary>
        public const string QB_CONN_STATUS_OPEN = "OK";
    }
}
