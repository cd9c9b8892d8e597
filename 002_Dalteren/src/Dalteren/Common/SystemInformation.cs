/*
 * Builds descriptive strings about the machine: Windows name, service pack, bitness, screen
 * resolutions and the installed .NET Framework 4.5+ release. The data comes from GetVersionEx and
 * GetSystemMetrics, from WMI queries on Win32_OperatingSystem and CIM_VideoControllerResolution,
 * and from the registry. GetOperatingSystemInfo1 joins OsInfo, BitInfo and GetServicePack into one
 * string. OsInfo asks IsServerVersion to choose between desktop and server names.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Dalteren.Common
{
    public class SystemInformation
    {
        [DllImport("kernel32.Dll", EntryPoint = "GetVersionEx", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern short GetVersionEx(ref OSVERSIONINFO o);

        public static string GetServicePack()
        {
            OSVERSIONINFO osvi = new OSVERSIONINFO();
            // GetVersionEx reads this size field to know which structure it was given, so the
            // field must be set before the call.
            osvi.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            GetVersionEx(ref osvi);
            // An empty string is turned into "None", so GetOperatingSystemInfo1 never gets an
            // empty last piece from here.
            if (osvi.szCSDVersion == "")
                return "None";

            return osvi.szCSDVersion;
        }

        public bool IsServerVersion()
        {
            // Query Win32_OperatingSystem
            using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = search.Get().GetEnumerator())
            {
                // Go to First Row (There is only 1 Row though!)
                while (enumerator.MoveNext())
                {
                    // The first instance decides the result: any ProductType other than 1 counts
                    // as a server. The method returns false only when the query yields no rows.
                    ManagementObject managementObject = (ManagementObject)enumerator.Current;

                    string name = "";
                    name += managementObject.GetPropertyValue("Caption").ToString()
                           + " " + managementObject.GetPropertyValue("OSArchitecture").ToString();

                    // get the property value of ProductType to check if the OS is Server or Not
                    return ((uint)managementObject.GetPropertyValue("ProductType") != 1);
                }
            }
            return false;
        }

        public string GetOperatingSystemInfo()
        {
            // Initialize the result variable
            string name = "";

            // Search for the operating system WMI instance
            using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = search.Get().GetEnumerator())
            {
                // Go to First Row (There is only 1 Row though!)
                while (enumerator.MoveNext())
                {
                    ManagementObject managementObject = (ManagementObject)enumerator.Current;
                    // Architecture comes before caption here. When WMI returns no instance, the
                    // result is an empty string.
                    name += managementObject.GetPropertyValue("OSArchitecture").ToString()
                           + " " + managementObject.GetPropertyValue("Caption").ToString();

                    return name;
                }
            }
            return name;
        }

        public string GetOperatingSystemInfo1()
        {
            // The pieces are joined with single spaces. A null from OsInfo becomes an empty piece.
            return OsInfo() + " " + BitInfo() + " " + GetServicePack();
        }

        public string BitInfo()
        {
            string Is64Bit = null;
            if (Environment.Is64BitOperatingSystem)
                Is64Bit = "64-bit";
            else
                Is64Bit = "32-bit";
            if (Environment.Is64BitProcess)
                Is64Bit = "64-bit";
            else
                Is64Bit = "32-bit";
            return Is64Bit;
        }

        public string OsInfo()
        {
            string OS = null;
            Version os = Environment.OSVersion.Version;
            bool ServerVersion = IsServerVersion();

            // Only major versions 3 to 6 are matched. Any other major leaves OS null.
            switch (os.Major)
            {
                case 3:
                    OS = "NT 3.51";
                    break;

                case 4:
                    OS = "NT 4.0";
                    break;

                case 5:
                    // For minors above 1, the choice depends on ServerVersion. On a server, the
                    // GetSystemMetrics result picks between the two 2003 names.
                    if (os.Minor == 0)
                        OS = "Windows 2000";
                    else if (os.Minor == 1)
                        OS = "Windows XP";
                    else if (ServerVersion)
                        if (SystemInformation.WindowsAPI.GetSystemMetrics(89) == 0)
                            OS = "Windows Server 2003";
                        else
                            OS = "Windows Server 2003 R2";
                    else
                        OS = "Windows XP";
                    break;

                case 6:
                    // Minor 2 gives "Windows 8" whatever ServerVersion says. For example, 6.1 on a
                    // server returns "Windows Server 2008 R2", and 6.3 on a desktop returns
                    // "Windows 8.1".
                    if (os.Minor == 0)
                        if (ServerVersion)
                            OS = "Windows Server 2008";
                        else
                            OS = "Windows Vista";
                    else if (os.Minor == 1)
                        if (ServerVersion)
                            OS = "Windows Server 2008 R2";
                        else
                            OS = "Windows 7";
                    else if (os.Minor == 2)
                        OS = "Windows 8";
                    else if (ServerVersion)
                        OS = "Windows Server 2012";
                    else
                        OS = "Windows 8.1";
                    break;
            }
            return OS;
        }

        public string GetScreenSize()
        {
            // Initialize the result variable
            string Info = "";

            // Get Height and Width Search Query
            ManagementObjectSearcher search = new ManagementObjectSearcher(new SelectQuery("SELECT * From CIM_VideoControllerResolution"));

            if (search != null)
            {
                foreach (ManagementObject ManagementObject in search.Get())
                {
                    string Horizontal = (ManagementObject["HorizontalResolution"])?.ToString();
                    string Vertical = (ManagementObject["VerticalResolution"])?.ToString();
                    // Each mode is appended as "W x H, ", so a trailing separator remains. For
                    // example, two rows give "800 x 600, 1024 x 768, ", and no rows give "".
                    Info = Info + Horizontal + " x " + Vertical + ", ";
                }
            }

            // Return the Info
            return Info;
        }

        public string Get45PlusFromRegistry()
        {
            string result = Environment.Version.ToString();
            // The 32-bit view is requested explicitly, so a 64-bit process reads the same view a
            // 32-bit one would.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).
                                                OpenSubKey("SOFTWARE\\Microsoft\\Net Framework Setup\\NDP\\v4\\Full\\"))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                    result = CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
            }
            return result;
        }

        private static string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds are tested from highest down, so the first match wins. For example,
            // 394000 fails the first two tests and returns "4.6".
            if (releaseKey >= 394802)
                return "4.6.2+";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";
            // This line should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";
        }

        public class WindowsAPI
        {
            [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern int GetSystemMetrics(int smIndex);
        }

        /// <summary>
        /// Sequential layout lets this struct be marshalled to GetVersionEx as the native
        /// structure. The inline 128-character buffer is counted by Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }
    }
}
