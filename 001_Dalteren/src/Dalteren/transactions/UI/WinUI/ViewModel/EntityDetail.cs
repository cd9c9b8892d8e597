/*
 * Holds one entity row's import state for the UI. Status, IsProcessed and ImportErrorCount are
 * written through the base class's Set helper; the other properties are plain auto-properties.
 */
using Dalteren.transactions.UI.WinUI.Helpers;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class EntityDetail : ViewModelBaseEx
    {
        /// <summary>
        /// Starts as false, not null, so a new row reads as not processed.
        /// </summary>
        private bool? m_isProcessed =false;
        private string m_status;
        private int? m_importErrorCount;
        public EntityKind EntityKind { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }

        public int RowNumber { get; set; }

        public string Status
        {
            get { return m_status; }
            set { Set(() => Status, ref m_status, value); }
        }

        public bool? IsProcessed
        {
            get { return m_isProcessed; }
            set { Set(() => IsProcessed, ref m_isProcessed, value); }
        }

        public int? ImportErrorCount
        {
            get { return m_importErrorCount; }
            set { Set(() => ImportErrorCount, ref m_importErrorCount, value); }
        }

        public string StartedAt { get; set; }
        public string CompletedAt { get; set; }
        
        public override string ToString()
        {
            // A null status gives false here and falls through to return null. A status containing
            // the ready-with-errors text is shown as the errors label with the count in
            // parentheses, for example "(3)" for three errors.
            if (m_status?.Contains(Constants.DEFAULT_UI_COLUMN_STATUS_READY_WITH_ERRORS) ?? false)
            {
                // The format string has no {0} placeholder for the status, so {0} takes the status
                // unused and {1} shows the error count.
                return string.Format(Constants.DEFAULT_UI_COLUMN_STATUS_READY_ERRORS + "({1})",m_status, m_importErrorCount);
            }
            return m_status;
        }
    }
}
