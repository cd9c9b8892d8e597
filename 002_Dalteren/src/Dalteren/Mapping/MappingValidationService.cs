/*
 * Holds the results of mapping checks as data only. MappingValidation carries a string of
 * mandatory field names and a list of dependent-field entries.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    public class MappingValidation
    {
        public string MandtoryFields { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<DependentField> DependentFields { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    /// <summary>
    /// Each entry pairs a dependent field name with a source field name and a message text.
    /// </summary>
    public class DependentField
    {
        public string Dependent { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Source { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string Message { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
