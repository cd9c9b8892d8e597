/*
 * Checks registry permissions through code access security demands, and stores or reads values
 * under a per-app subkey of HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion. Each permission helper
 * demands access on a path and turns a SecurityException into false. Both WriteKey overloads first
 * check write permission on the CurrentVersion key itself, then create or open the app subkey and
 * set a string or binary value. ReadBinarykey checks read permission on the app subkey and reads
 * the value back, so it pairs with the binary WriteKey.
 */
namespace Dalteren.Common
{
    using Microsoft.Win32;
    using System.Security;
    using System.Security.Permissions;
    public static class RegistryHelper
    {

        /// <summary>
        /// Demand checks a code access security permission, not the registry key's access control
        /// list, so a true result does not mean a later open will succeed.
        /// </summary>
        public static bool HavePermissionsOnKey(RegistryPermissionAccess accessLevel, string key)
        {
            try
            {
                RegistryPermission names = new RegistryPermission(accessLevel, key);
                // Only SecurityException is turned into false; any other exception from building
                // or demanding the permission reaches the caller.
                names.Demand();
                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// Same check as HavePermissionsOnKey with Write access fixed.
        /// </summary>
        public static bool CanWriteKey(string key)
        {
            try
            {
                RegistryPermission names = new RegistryPermission(RegistryPermissionAccess.Write, key);
                names.Demand();
                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// Same check as HavePermissionsOnKey with Read access fixed.
        /// </summary>
        public static bool CanReadKey(string key)
        {

            try
            {
                RegistryPermission names = new RegistryPermission(RegistryPermissionAccess.Read, key);
                names.Demand();
                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
        }

        public static bool WriteKey(string appName, string key, string value)
        {

            if (RegistryHelper.CanWriteKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion"))
            {
                // The key is opened writable so that CreateSubKey can add appName. If the subkey
                // already exists, CreateSubKey opens it, so repeated calls overwrite the value
                // named key. Registry access errors at this point are not caught.
                Microsoft.Win32.RegistryKey software_key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", true);
                Microsoft.Win32.RegistryKey newKey = software_key.CreateSubKey(appName);
                newKey.SetValue(key, value);
                return true;
            }
            return false;
        }

        public static bool WriteKey(string appName, string key, byte[] value)
        {
            if (RegistryHelper.CanWriteKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion"))
            {
                Microsoft.Win32.RegistryKey software_key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", true);
                Microsoft.Win32.RegistryKey newKey = software_key.CreateSubKey(appName);
                // Stores the bytes as REG_BINARY, which is the kind ReadBinarykey casts back to
                // byte[].
                newKey.SetValue(key, value, RegistryValueKind.Binary);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads under appName, as WriteKey stores it. Returns null when the key or value is
        /// missing or the read check fails.
        /// </summary>
        public static byte[] ReadBinarykey(string appName, string key)
        {
            byte[] result = null;
            string path = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\" + appName;
            if (RegistryHelper.CanReadKey(path))
            {
                // The key is opened relative to LocalMachine, so the root prefix is left out here.
                Microsoft.Win32.RegistryKey rkSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\" + appName, false);
                if (rkSubKey != null)
                {
                    // Only a value written by the binary WriteKey comes back as byte[]; the string
                    // overload stores text under the same kind of path.
                    result = (byte[])rkSubKey.GetValue(key);
                }
            }
            return result;
        }
    }
}
