/*
 * Enforces a single running instance at splash time and stops shared services when the process
 * exits.
 */
using Dalteren.Common;
using System;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class SplashModel
    {

        public LicenseInfo LicenseInfo { get; set; }
        public SplashModel()
        {
            // Registered first so services are also stopped when the Exit call below ends the
            // process.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => ServiceFactory.Stop();
            if (!ServiceFactory.SingleInstanceService.IsSingleInstance())
            {
                Environment.Exit(0);
                Application.Current.Shutdown();
            }
        }
    }
}
