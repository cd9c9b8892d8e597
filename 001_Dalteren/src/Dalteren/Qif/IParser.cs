/*
 * Declares an internal parser contract that takes input one line at a time with a request and
 * hands results to a QifDocument.
 */
using Dalteren.PRIVERIO;

namespace DalteRen.Qif
{
    internal interface IParser
    {
        void Yield(QifDocument document);

        void ParseLine(string line, FileParserRequest reqeust);
    }
}
