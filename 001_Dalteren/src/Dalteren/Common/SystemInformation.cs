/*
 * Gathers descriptive strings about the host: the Windows name, bitness and service pack, monitor
 * resolutions, and the installed .NET Framework 4.x version. The data comes from Win32 calls
 * through P/Invoke, WMI queries on Win32_OperatingSystem and DesktopMonitor, and the 32-bit view
 * of the local machine registry. GetOperatingSystemInfo1 joins OsInfo, BitInfo and GetServicePack
 * with spaces. Because OsInfo calls IsServerVersion, one call runs a WMI query as well as the
 * native calls. No exceptions are caught, so a WMI or registry failure reaches the caller.
 */
using System.Runtime.InteropServices;
using System;
using Microsoft.Win32;
using System.Management;

namespace Dalteren.Common
{
    /// <summary>
    /// 获取系统信息
    /// </summary>

    public class SystemInformation
    {
        /// <summary>
        /// 主要API函数
        /// </summary>
        public class WindowsAPI
        {
            /// <summary>
            /// SetLastError lets callers read the Win32 error code with Marshal.GetLastWin32Error;
            /// OsInfo reads the returned metric value.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern int GetSystemMetrics(int smIndex);
        }


        //检查操作系统的版本 
        [DllImport("kernel32.Dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern short GetVersionEx(ref OSVERSIONINFO o);

        // https://stackoverflow.com/questions/2995841/how-can-i-determine-the-current-windows-service-pack-version-using-c
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetServicePack()
        {
            OSVERSIONINFO os = new OSVERSIONINFO();
            // The size field must be set before the call so the API knows which structure it
            // receives. Marshal.SizeOf measures the marshalled layout, including the 128-character
            // buffer.
            os.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            GetVersionEx(ref os);
            // An empty service pack string maps to "Not available"; any other value is returned as
            // the API reported it.
            if (os.szCSDVersion == "")
                return "Not available";   // Windows XP, 
                                          // Windows NT 4.0
            else
                return os.szCSDVersion;
        }

        /// <summary>
        /// win32 API调用
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct OSVERSIONINFO
        {
            /// <summary>
            /// Fields follow the native structure in declaration order, so reordering or inserting
            /// fields breaks the marshalled layout.
            /// </summary>
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            /// <summary>
            /// ByValTStr with SizeConst 128 marshals an inline fixed character buffer rather than a
            /// pointer, which matches the native struct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }


        // https://stackoverflow.com/questions/59962146/wmi-query-for-getting-win-10-os-version
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsServerVersion()
        {
            string Caption = "";
            // The query returns only product types 2 and 3, so on a workstation the loop body
            // never runs and false is returned.
            using (ManagementObjectSearcher osInfo = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem WHERE (ProductType = 2) OR (ProductType = 3)"))
            {
                foreach (ManagementObject queryObj in osInfo.Get())
                {
                    Caption = Caption + queryObj.GetPropertyValue("Caption").ToString()
                        + " "
                        + queryObj.GetPropertyValue("Version").ToString();
                    // The first returned object decides the result, and because the query admits
                    // only types 2 and 3, any returned object yields true.
                    return (UInt32)queryObj.GetPropertyValue("ProductType") != 1;
                }
            }
            return false;
        }

        // https://stackoverflow.com/questions/1943552/how-can-i-get-the-windows-version-and-service-pack-in-which-my-app-runs
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetOperatingSystemInfo()
        {
            string Caption = "";
            using (ManagementObjectSearcher osInfo = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem WHERE (ProductType = 2) OR (ProductType = 3)"))
            {
                foreach (ManagementObject queryObj in osInfo.Get())
                {
                    Caption = Caption + queryObj.GetPropertyValue("Version").ToString()
                        + " "
                        + queryObj.GetPropertyValue("Caption").ToString();
                    // Returns the version and caption of the first server object, joined by a
                    // space; on a system that matches no object, the empty string is returned.
                    return Caption;
                }
            }
            return Caption;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetOperatingSystemInfo1() => OsInfo() + " " + BitInfo() + " " + GetServicePack();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string BitInfo()
        {
            string bit = null;
            if (Environment.Is64BitOperatingSystem) //64位操作系统
                bit = "64bit";
            else
                bit = "32bit";

            // This check overwrites the first one, so the result follows process bitness: a 32-bit
            // process on 64-bit Windows yields "32bit".
            if (Environment.Is64BitProcess)//64位程序
                bit = "64bit";
            else
                bit = "32bit";
            return bit;
        }

        //操作系统信息
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string OsInfo()
        {
            string name = null;
            Version ver = System.Environment.OSVersion.Version;
            bool isServer = IsServerVersion();
            // Major versions outside 3 to 6 match no case, so OsInfo returns null; major 10 is one
            // example.
            switch (ver.Major)
            {
                case 3:
                    name = "Windows NT 3.51";
                    break;
                case 4:
                    name = "Windows NT 4.0";
                    break;
                case 5:
                    if (ver.Minor == 0)
                        name = "Windows 2000";
                    else if (ver.Minor == 1)
                        name = "Windows XP";
                    else if (isServer)
                    {
                        // A nonzero value for metric 89 labels the server as the R2 release.
                        int iVersion = WindowsAPI.GetSystemMetrics(89);
                        name = iVersion == 0 ? "Windows 2003" : "Windows 2003 R2";
                    }
                    else
                        name = "Windows XP";
                    break;
                case 6:
                    // Minor 2 gives Windows 8 whether or not the system is a server; minor 3 and
                    // above give Windows 2012 on servers and Windows 8.1 otherwise.
                    if (ver.Minor == 0)
                        name = isServer ? "Windows 2008" : "Windows Vista";
                    else if (ver.Minor == 1)
                        name = isServer ? "Windows 2008 R2" : "Windows 7";
                    else if (ver.Minor == 2)
                        name = "Windows 8";
                    else
                        name = isServer ? "Windows 2012" : "Windows 8.1";
                    break;
            }

            return name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetScreenSize()
        {
            string Caption = "";

            // Each DesktopMonitor instance appends "width*height;", so two monitors give
            // "1920*1080;1280*1024;". A missing property leaves its side empty, as in "*;".
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("DesktopMonitor"));

            if (searcher != null)
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    string screenWidth = mo["ScreenWidth"]?.ToString();
                    string screenHeight = mo["ScreenHeight"]?.ToString();

                    Caption = Caption + screenWidth + "*" + screenHeight + ";";
                }
            }

            return Caption;
        }

        // https://stackoverflow.com/questions/23683365/get-net-framework-version-using-c-sharp
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Get45PlusFromRegistry()
        {
            // Falls back to the running CLR version when the key or its Release value is absent.
            string value = Environment.Version.ToString();
            const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

            // The 32-bit registry view is requested explicitly, so the key is read from the same
            // view whatever the process bitness.
            using (var ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subkey))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // The cast expects Release to be stored as a DWORD; any other value type
                    // throws here.
                    value = CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
                }
            }

            return value;
        }

        // Checking the version using >= will enable forward compatibility.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds are tested from highest to lowest, so the first match is the newest
            // version at or below the key. For example, 394300 fails 394802 but passes 394254 and
            // returns "4.6.1".
            if (releaseKey >= 394802)
                return "4.6.2";
            else if (releaseKey >= 394254)
                return "4.6.1";
            else if (releaseKey >= 393295)
                return "4.6";
            else if (releaseKey >= 379893)
                return "4.5.2";
            else if (releaseKey >= 378675)
                return "4.5.1";
            else if (releaseKey >= 378389)
                return "4.5";
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";
        }
    }
}
