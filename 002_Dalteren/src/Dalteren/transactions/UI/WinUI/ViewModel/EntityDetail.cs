/*
 * Holds one entity's row state for binding. Only Status, IsProcessed and ImportErrorCount go
 * through Set, so only those three raise change notifications. ToString shows the status, adding
 * the error count when the status mentions erroneous rows.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Command;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class EntityDetail : ViewModelBaseEx
    {
        private bool? m_isProcessed;
        private string m_status;
        private int? m_importErrorCount;

        public EntityKind EntityKind { get; set; }
        public string Name { get; set; }   
        public bool IsSelected { get; set; }
        public int RowNumber { get; set; }
        public string Status { get => m_status; set => Set(() => this.Status, ref m_status, value); }
        public bool?  IsProcessed { get => m_isProcessed; set => Set(() => this.IsProcessed, ref m_isProcessed, value); }
        public int? ImportErrorCount { get => m_importErrorCount; set => Set(() => this.ImportErrorCount, ref m_importErrorCount, value); }

        public string StartedAt { get; set; }
        public string CompletedAt { get; set; }

        public override string ToString()
        {
            // A null status skips this branch and is returned as null. For example, status "Done
            // with 3 erroneous rows." and count 3 give "Done with 3 erroneous rows. (3 - Erroneous
            // Rows)".
            if (m_status?.Contains("erroneous rows.") ?? false)
            {
                return string.Format("{0} ({1} - Erroneous Rows)", m_status, m_importErrorCount);
            }

            return m_status;
        }
        public EntityDetail()
        {
            // Writing the field directly sets the start value without going through Set.
            m_isProcessed = false;
        }
    }
}
