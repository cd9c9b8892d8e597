/*
 * Declares an argument type that holds no data and has no members.
 */
using System;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.EventArgs
{
    /// <summary>
    /// ScreenShotArgs
    /// </summary>
    public class ScreenShotArgs
    {
        public ScreenShotArgs()
        {
        }
    }
}
