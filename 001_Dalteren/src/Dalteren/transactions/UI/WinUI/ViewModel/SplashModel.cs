/*
 * Hooks ServiceFactory.Stop to process exit, then exits with code 0 when another instance is
 * already running.
 */
using GalaSoft.MvvmLight.Threading;
using Dalteren.Common;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class SplashModel
    {
        public LicenseInfo LicenseInfo { get; set; }

        public SplashModel()
        {
            AppDomain.CurrentDomain.ProcessExit += (s,e)=> ServiceFactory.Stop();

            if (!ServiceFactory.SingleInstanceService.IsSingleInstance())
            {
                Environment.Exit(0);
                Application.Current.Shutdown();
            }
        }
    }
}
