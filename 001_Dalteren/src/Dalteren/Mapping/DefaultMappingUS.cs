/*
 * Declares an empty public class with no members or behaviour.
 */
namespace Dalteren.Mapping
{
    public class DefaultMappingUS
    {
    }
}
