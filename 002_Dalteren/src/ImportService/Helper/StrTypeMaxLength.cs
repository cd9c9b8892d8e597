/*
 * Holds maximum lengths as int constants, each named by the number it holds, so Strtype41 is 41.
 * They are listed by name text rather than by size, so Strtype100 comes before Strtype15.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class StrTypeMaxLength
    {
        public const int Strtype1 = 1;
        public const int Strtype10 = 10;
        public const int Strtype100 = 100;
        public const int Strtype1023 = 1023;
        public const int Strtype15 = 15;
        public const int Strtype21 = 21;
        public const int Strtype25 = 25;
        public const int Strtype31 = 31;
        public const int Strtype4095 = 4095;
        public const int Strtype41 = 41;
        public const int Strtype5 = 5;
        public const int Strtype64 = 64;
        public const int Strtype99 = 99;
    }
}
