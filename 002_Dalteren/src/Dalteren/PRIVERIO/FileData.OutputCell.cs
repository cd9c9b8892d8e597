/*
 * A single cell: a text value plus the column key that names it; Clone returns a new cell holding
 * the same two strings.
 */
using System;

namespace Dalteren.PRIVERIO
{
    public class FileData : ICloneable
    {
        public string Data { get; set; }
        public string Index { get; set; }
        public object Clone()
        {
            FileData copy = new FileData();
            copy.Data = this.Data;
            copy.Index = this.Index;
            return copy;
        }
    }
}
