/*
 * Plain data holder pairing a file's path with a type label; IssueReportingService uses the label
 * as a prefix when copying.
 */
namespace Dalteren.Common
{
    public class FileInformation
    {
        private string m_filePath;
        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        private string m_type;
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }
}
