/*
 * Requires implementers to expose a read-only list of CustomField entries through CustomFields.
 */
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    public interface QBEntity
    {
        List<CustomField> CustomFields { get; }
    }
}
