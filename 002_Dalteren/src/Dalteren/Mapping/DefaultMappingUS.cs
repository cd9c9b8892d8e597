using Dalteren.PRIVERIO;
using Dalteren.PRIVERIO.Utils;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Currently has no members.
    /// </summary>
    public class DefaultMappingUS
    {
    }
}
