// Stand-in for Telerik's RadGlyph: a WPF TextBlock that shows one glyph character.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadGlyph : TextBlock
    {
        public string Glyph
        {
            get => Text;
            set => Text = value;
        }
    }
}
