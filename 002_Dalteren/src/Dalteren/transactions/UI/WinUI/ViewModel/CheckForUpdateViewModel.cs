/*
 * Shows a modal "new version available" dialog that lists release notes and can launch a
 * downloaded upgrade program. The constructor turns the update info's releases into ReleaseNotes
 * items, each holding its Release and a list of Notes parsed from the description text, and
 * exposes them through ReleaseNotesList for the CheckForUpdateControl it binds to. ShowDialog
 * builds the window content and opens it; the Cancel command closes the window, and the OK command
 * looks for the upgrade executable in the installation directory and starts it elevated.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// This is the view model class for Check For Updates view
    /// </summary>
    public class CheckForUpdateViewModel : DialogViewModelBase
    {
        #region Local Attributes

        private static SystemLogger LOG = SystemLogger.getLogger(typeof(CheckForUpdateViewModel));

        /// <summary>
        /// Created once in the constructor, so ShowDialog and both commands act on this same
        /// window.
        /// </summary>
        private RadWindow dialog;

        private List<ReleaseNotes> m_releaseNotesList;

        #endregion

        #region Command

        public System.Windows.Input.ICommand CancelCommand { get; set; }

        public System.Windows.Input.ICommand OkCommand { get; set; }

        #endregion

        #region Information

        public List<ReleaseNotes> ReleaseNotesList
        {
            get
            {
                return m_releaseNotesList;
            }
            set
            {
                // Set raises a property change notification so the bound control refreshes the
                // list.
                Set(() => ReleaseNotesList, ref m_releaseNotesList, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="info"></param>
        public CheckForUpdateViewModel(UpdateInfo info)
        {
            dialog = new RadWindow();
            dialog.ResizeMode = System.Windows.ResizeMode.NoResize;

            Release[] releaseNotesArray = info.releaseNotes;
            // Parsing happens once here, so the list is ready before ShowDialog binds the control
            // to this instance.
            ReleaseNotesList = GetReleaseNotesList(releaseNotesArray);

            CancelCommand = new RelayCommand(OnCancelCommand);
            OkCommand = new RelayCommand(OnOkCommand);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Open the window as dialog
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = Properties.Resources.NewVersionAvailable;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            CheckForUpdateControl updateControl = new CheckForUpdateControl();
            // The control binds to this view model, which is where it gets ReleaseNotesList,
            // OkCommand and CancelCommand.
            updateControl.DataContext = this;
            dialog.Content = updateControl;

            // Opens the window modally, centred over the application's main window set as its
            // owner above.
            dialog.ShowDialog();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to execute when Cancel button clicked
        /// </summary>
        private void OnCancelCommand()
        {
            dialog.Close();
        }

        /// <summary>
        /// Run the downloaded upgrade program
        /// </summary>
        private void OnOkCommand()
        {
            // The upgrade program is expected directly in the installation directory; if it is not
            // found, the user is asked to download again and nothing is started.
            string execFileName = "DalteRenPSUpgradeSetup.exe";
            String execFile = PropertyUtil.GetAppInstallationDirectory() + "\\" + execFileName;
            LOG.Info(execFile);
            if (File.Exists(execFile))
            {
                // The first line read from that file is used in two ways: the text before its
                // first tab plus the older executable's file name gives the path to delete, and
                // the whole line is the program started below.
                string latestVersion = File.ReadLines(execFile).First();
                LOG.Info(latestVersion);
                try
                {
                    // Delete the previous upgrade executable
                    string previousVersionFile = latestVersion.Split(new[] { "\t" }, StringSplitOptions.RemoveEmptyEntries)[0] + "DalteRenPSUpgrade.exe";
                    // A failure to delete is only logged, so the launch below is still attempted.
                    if (File.Exists(previousVersionFile))
                        File.Delete(previousVersionFile);
                }
                catch (Exception exc)
                {
                    LOG.Error(exc);
                }
                try
                {
                    // Verb "runas" asks Windows for elevation, and the arguments request a silent
                    // install for all users.
                    Process.Start(new ProcessStartInfo(latestVersion)
                    {
                        Verb = "runas",
                        Arguments = "/verysilent /nocloseapplications /allusers /dir=\"expand:{autopf}\\POS Inventory\""
                    });
                }
                catch (System.ComponentModel.Win32Exception win32Exp)
                {
                    // Declining the elevation prompt surfaces as a Win32Exception; only that case
                    // shows an access-denied popup, and every failure is logged.
                    if (win32Exp.Message.Contains("The operation was canceled by the user"))
                    {
                        Manager.UIManager.ShowPopupAlert(Properties.Resources.Error, Properties.Resources.AccessIsDenied);
                    }
                    LOG.Error(win32Exp);
                }
                catch (Exception exp)
                {
                    LOG.Error(exp);
                }
            }
            else
                Manager.UIManager.ShowPopupAlert(Properties.Resources.CheckForUpdate, Properties.Resources.DownloadAgain);
        }

        /// <summary>
        /// Restructure the release notes as a list
        /// </summary>
        /// <param name="releaseNotesArray"></param>
        /// <returns></returns>
        private List<ReleaseNotes> GetReleaseNotesList(Release[] releaseNotesArray)
        {
            List<ReleaseNotes> releaseNotesList = new List<ReleaseNotes>();
            foreach (Release release in releaseNotesArray)
            {
                // Keeps only the text before the first "T", so a timestamp such as
                // "yyyy-MM-ddThh:mm:ss" becomes its date part. The Release object itself is
                // changed, not a copy.
                if (release.releaseDate != null)
                {
                    string[] dateTimeParts = release.releaseDate.Split(new[] { "T" }, StringSplitOptions.RemoveEmptyEntries);
                    release.releaseDate = dateTimeParts[0];
                }
                ReleaseNotes releaseNote = new ReleaseNotes() { Release = release };
                // Each non-empty line of the description becomes one note; blank lines are
                // dropped.
                string[] notesParts = release.description.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                releaseNote.Descriptions = new List<Notes>();
                foreach (string notesPart in notesParts)
                {
                    string status;
                    string feature;
                    // Splits at the first colon only, so "Fix: crash: on save" gives status BugFix
                    // and feature "crash: on save".
                    string[] parts = notesPart.Split(new char[] { ':' }, 2);
                    if (parts.Length == 1)
                    {
                        // A line without a colon counts as an update and is kept untrimmed as the
                        // feature.
                        status = Properties.Resources.ReleaseNote_Updated;
                        feature = notesPart;
                    }
                    else
                    {
                        // FIX is tested before NEW, so a prefix containing both, e.g. "NEW FIX",
                        // is labelled a bug fix; the match is case-insensitive and on substrings.
                        if (parts[0].ToUpper().Contains("FIX"))
                            status = Properties.Resources.ReleaseNote_BugFix;
                        else if (parts[0].ToUpper().Contains("NEW"))
                            status = Properties.Resources.ReleaseNote_New;
                        else
                            status = Properties.Resources.ReleaseNote_Updated;
                        feature = parts[1].Trim();
                    }
                    releaseNote.Descriptions.Add(new Notes() { Status = status, Feature = feature });
                }

                releaseNotesList.Add(releaseNote);
            }
            return releaseNotesList;
        }

        #endregion
    }

    public class ReleaseNotes
    {
        public Release Release { get; set; }

        public List<Notes> Descriptions { get; set; }
    }

    public class Notes
    {
        public string Status { get; set; }

        public string Feature { get; set; }
    }
}
