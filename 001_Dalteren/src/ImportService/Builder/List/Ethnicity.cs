/*
 * Names seven categories for list building; the first member is 0 and is the default.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using ImportService.PRIVERIO;

namespace ImportService.Builder.List
{
    public enum Ethnicity
    {
        AmericianIndian,
        Asian,
        Black,
        Hawaiian,
        Hispanic,
        White,
        TwoOrMoreRaces
    }
}
