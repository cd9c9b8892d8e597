/*
 * Entry point marked STAThread, as WPF requires, that hands control to App.Main.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.transactions.UI.WinUI
{
    public class Program
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [STAThread]
        public static void Main(string[] args)
        {
            App.Main();
        }
    }
}
