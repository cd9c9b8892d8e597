/*
 * Declares an empty public class in the mapping namespace, with no members.
 */
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    public class DefaultMappingUS
    {
    }
}
