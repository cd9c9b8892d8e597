
/*
 * Names two internal trial limit kinds; Trial_Days is 0 and is the default.
 */
namespace Licensing
{
    enum TrialLimitType
    {
        Trial_Days,
        Runtime_Minutes
    }
}
