/*
 * The constructor only calls InitializeComponent to build this control from its markup and adds no
 * logic.
 */
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class BackupStep1
    {
        #region Constructors

        public BackupStep1()
        {
            InitializeComponent();
        }

        #endregion
    }
}
