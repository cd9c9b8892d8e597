/*
 * Checks registry access by demanding a RegistryPermission and turning a SecurityException into
 * false. The two WriteKey overloads use that check before writing string or binary values into a
 * per-app subkey under HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion, and
 * ReadBinarykey uses it before reading binary values back. The writers check the base path and
 * create the subkey if it is absent. The reader checks the full subkey path and yields null when
 * the key or the value is not there.
 */
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Windows;

namespace Dalteren.Common
{
    public static class RegistryHelper
    {

        /// <summary>
        /// Generic form of the two checks below, taking any RegistryPermissionAccess value. Only
        /// SecurityException maps to false; any other exception from building or demanding the
        /// permission propagates.
        /// </summary>
        public static bool HavePermissionsOnKey(RegistryPermissionAccess accessLevel, string key)
        {
            try
            {
                RegistryPermission writePermission = new RegistryPermission(accessLevel, key);
                writePermission.Demand();
                return true;
            }
            catch (SecurityException)
            {
                return false;
            }

        }

        /// <summary>
        /// Same demand as HavePermissionsOnKey with Write fixed; both WriteKey overloads call it on
        /// the base path.
        /// </summary>
        public static bool CanWriteKey(string key)
        {
            try
            {
                RegistryPermission writePermission = new RegistryPermission(RegistryPermissionAccess.Write, key);
                writePermission.Demand();
                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// Read counterpart, called by ReadBinarykey with the full subkey path.
        /// </summary>
        public static bool CanReadKey(string key)
        {
            try
            {
                RegistryPermission writePermission = new RegistryPermission(RegistryPermissionAccess.Read, key);
                writePermission.Demand();
                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
        }

        public static bool WriteKey(string appName,string key, string value)
        {
            string writeKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            if (CanWriteKey(writeKey))
            { 
                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine
                    .OpenSubKey(writeKey, true);
                // CreateSubKey opens the subkey if it already exists, so repeated writes for one
                // appName reuse the same key, and SetValue replaces any value of the same name.
                Microsoft.Win32.RegistryKey winLogon = localMachine.CreateSubKey(appName); // Add our key values
                // With no kind given, the kind is inferred from the .NET type, a string here, so
                // the value is stored as REG_SZ.
                winLogon.SetValue(key, value);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool WriteKey(string appName, string key, byte[] value)
        {
            string writeKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            if (CanWriteKey(writeKey))
            {
                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine
                    .OpenSubKey(writeKey, true);
                Microsoft.Win32.RegistryKey winLogon = localMachine.CreateSubKey(appName); // Add our key values
                // The Binary kind is given explicitly, which lets ReadBinarykey cast the stored
                // value back to byte[].
                winLogon.SetValue(key, value, Microsoft.Win32.RegistryValueKind.Binary);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static byte[] ReadBinarykey(string appName, string key)
        {
            byte[] readValue = null;
            // The read path takes appName as a subkey name below the base path, as the writers do.
            string readKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" + appName;
            if (CanReadKey(readKey))
            {
                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine
                 .OpenSubKey(readKey, false);
                // OpenSubKey returns null when the subkey was never created, for example before
                // any WriteKey for that appName, and readValue then stays null.
                if (localMachine != null)
                {
                    // GetValue returns null for an absent value name, and casting null to byte[]
                    // is allowed, so a missing value also gives null.
                    readValue = (byte[]) localMachine.GetValue(key);
                }
                
            }
            return readValue;
        }
    }
}
