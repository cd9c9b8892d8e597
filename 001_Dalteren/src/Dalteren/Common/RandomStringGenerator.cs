/*
 * Builds a 30-character string, picking each character at random from one fixed set with a Random
 * shared by all calls.
 */
using System;
using System.Linq;

namespace Dalteren.Common
{
    public class RandomStringGenerator
    {
        static Random random = new Random();
        public static string RandomString()
        {
            string chars = "Hi@My#Name$is%Dalteren^And&I*am^working/withrobot*Automation+Need2!Use4ITAutomation8);12,1234";
            // A character that occurs more than once in the set is drawn more often.
            return new string(Enumerable.Repeat(chars, 30)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }

}
