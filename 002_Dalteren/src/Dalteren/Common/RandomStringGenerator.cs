/*
 * Builds a 30-character string of uppercase letters A to Z, each letter picked by one shared
 * static Random instance.
 */
namespace Dalteren.Common
{
    using System;
    using System.Linq;

    public class RandomStringGenerator
    {
        private static Random random = new Random();
        public static string RandomString()
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ", 30)
                .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
