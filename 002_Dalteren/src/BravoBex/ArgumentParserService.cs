using System;
using System.Collections.Generic;
using System.Linq;

namespace BravoBex
{
    /// <summary>
    /// Splits a command line of "-key value" pairs into a dictionary of keys (without the dash) and
    /// values.
    /// </summary>
    public class ArgumentParserService
    {
        /// <summary>
        /// The value of a key named in freeTextKeys (paths, names) runs up to the next key, so it
        /// may hold spaces; any other key takes one word. Quotes around a value are dropped. Keys
        /// match in any letter case.
        /// </summary>
        public static Dictionary<string, string> Parse(List<string> freeTextKeys, string commandLine)
        {
            var commands = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string key = null;
            foreach (var word in (commandLine ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (word.Length > 1 && word[0] == '-')
                {
                    key = word.TrimStart('-');
                    commands[key] = string.Empty;
                }
                else if (key != null)
                {
                    if (commands[key].Length == 0)
                    {
                        commands[key] = word;
                    }
                    else if (freeTextKeys.Any(x => string.Equals(x, key, StringComparison.OrdinalIgnoreCase)))
                    {
                        commands[key] += " " + word;
                    }
                }
            }
            foreach (var k in commands.Keys.ToList())
            {
                commands[k] = commands[k].Trim('"');
            }
            return commands;
        }
    }
}
