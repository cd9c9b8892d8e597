/*
 * Names tax calculation modes for internal use, None 0 explicitly, then TaxInclusive 1,
 * TaxExcluded 2 and NotApplicable 3.
 */
namespace ImportService.Helper
{
    enum GlobalTaxCalculation
    {
        None = 0,
        TaxInclusive,
        TaxExcluded,
        NotApplicable
    }
}
