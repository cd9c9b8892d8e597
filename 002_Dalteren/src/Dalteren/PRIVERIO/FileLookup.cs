/*
 * Pairs a serial number and file text with a matching name.
 */
namespace Dalteren.PRIVERIO {
    public class FileLookup {
        public int SerialNO { get; set; }
        public string FileText { get; set; }
        public string QuickBooksName { get; set; }
    }
}
