namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Class to store the Serial number, file text and quickbooks name
    /// </summary>
    public class FileLookup
    {
        /// <summary>
        /// Serial number
        /// </summary>
        public int SerialNO { get; set; }
        /// <summary>
        /// File text
        /// </summary>
        public string FileText { get; set; }
        /// <summary>
        /// Quickbooks name
        /// </summary>
        public string QuickBooksName { get; set; }
    }
}
