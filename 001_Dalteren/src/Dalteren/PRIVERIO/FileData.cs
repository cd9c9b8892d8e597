/*
 * Holds one data value with an index and an optional format, can be copied through ICloneable, and
 * renders the three as a dot-joined string in ToString.
 */
using System;
using System.Linq;
using System.Text;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Generic data class to store in dataset
    /// </summary>
    public class FileData : ICloneable
    {
        public string Data { get; set; }
        public object Index { get; set; }
        public string Format { get; set; }

        /// <summary>
        /// A member-wise copy: the new object gets the same string values, and the Index object
        /// reference is shared with the original, not duplicated.
        /// </summary>
        public object Clone()
        {
            return new FileData()
            {
                Data = this.Data,
                Index = this.Index,
                Format = this.Format
            };
        }

        public override string ToString()
        {
            StringBuilder returnValue = new StringBuilder();
            // Concatenating with "" turns a null Index into an empty string. For example, Index 3
            // with Data "abc" and a null Format gives "3.abc", Format "csv" gives "3.abc.csv", and
            // a null Index gives ".abc".
            returnValue.Append("" + Index);
            returnValue.Append(".");
            returnValue.Append(Data);
            if (Format != null)
            {
                returnValue.Append(".");
                returnValue.Append(Format);
            }
            return returnValue.ToString();
        }
    }
}
