/*
 * Declares an empty class whose parameterless constructor does nothing and which holds no state.
 */
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.StaticData
{
	public class GuideManager
	{
		public GuideManager()
		{
            
		}
	}

}
