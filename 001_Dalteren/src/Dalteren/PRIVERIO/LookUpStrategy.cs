/*
 * Names seventeen lookup strategies; FULL_NAME is 0 and the default, so a field that is never set
 * does not read as NONE, which is 16.
 */
namespace Dalteren.PRIVERIO
{
    public enum LookUpStrategy
    {
        FULL_NAME,
        CUSTOM_FIELD,
        LOOKUP_DATA,
        ACCOUNT_NUMBER,
        ACCOUNT_NUMBER_FULL_NAME,
        TRIMMED_FULLNAME,
        GL_ACCOUNT_DEC,
        COMPANY_NAME,
        RESALE_NUMBER,
        VENDOR_TAX_ID,
        FIRST_NAME,
        SKU,
        DESCRIPTION,
        REF_NO,
        INITIAL,
        EXACT_NAME,
        NONE
    }
}
