using System;
using Dalteren.Parser;
using Xunit;

// The program's services and factories are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dalteren.Tests
{
    /// <summary>
    /// The start-up steps that the program runs once per process, run once for all the tests.
    /// </summary>
    internal static class ProgramStart
    {
        private static readonly Lazy<bool> parsers = new Lazy<bool>(() => { FileParserFactory.Init(); return true; });

        public static void InitParsers()
        {
            bool done = parsers.Value;
        }
    }
}
