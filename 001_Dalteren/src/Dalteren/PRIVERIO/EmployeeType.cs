/*
 * Names four employee kinds; Officer is 0, so it is the default.
 */
namespace Dalteren.PRIVERIO
{
    public enum EmployeeType
    {
        Officer,
        Owner,
        Regular,
        Statutory
    }
}
