/*
 * Holds one parsed value with its row index and an optional format, and can copy itself or print
 * as one line.
 */
using System;
using System.Text;
namespace Dalteren.PRIVERIO
{
    public class FileData : ICloneable
    {
        public string Data { get; set; }
        public object Index { get; set; }
        public string Format { get; set; }

        /// <summary>
        /// Shallow copy: if Index holds a reference type, the clone shares that object.
        /// </summary>
        public object Clone()
        {
            return new FileData
            {
                Data = this.Data,
                Index = this.Index,
                Format = this.Format,
            };
        }
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Resources.ROW_ + Index);
            sb.Append(Resources.empty);
            sb.Append(Data);
            // When Format is null, its separator is skipped too, so the line ends with Data.
            if (Format != null)
            {
                sb.Append(Resources.empty);                
                sb.Append(Format);
            }
            return sb.ToString();

        }
    }
}
