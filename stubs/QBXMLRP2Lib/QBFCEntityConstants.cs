// Stand-in for the one QBFC13Lib type the code uses (the host's QBFC SDK cannot be had here).
namespace QBFC13Lib
{
    public static class QBFCEntityConstants
    {
        /// <summary>The entity name of a job that is not about one entity type.</summary>
        public const string Blank = "";
    }
}
