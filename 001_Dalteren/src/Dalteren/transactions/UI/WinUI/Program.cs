/*
 * Hands control to the WPF-generated App.Main on an STA thread, which WPF requires.
 */
using System;

namespace Dalteren.transactions.UI.WinUI;

public class Program
{
	[STAThread]
	public static void Main(string[] args)
	{
		App.Main();
	}
}
