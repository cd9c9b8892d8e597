/*
 * Names four filter comparisons; Equal is 0 and therefore the default value.
 */
using System;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using ExportService.Filters;

namespace ExportService.Filters
{
    public enum FilterType
    {
        Equal,
        GreaterThanEqual,
        LessThanEqual,
        Range
    }
}
