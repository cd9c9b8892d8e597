/*
 * Shows a modal dialog listing the release notes of an available update and, on confirmation,
 * starts the downloaded installer with elevation. The constructor turns the update info's release
 * array into ReleaseNotes items, each holding its release and the description parsed line by line
 * into status and feature pairs. ShowDialog hosts a CheckForUpdateControl bound to this view model
 * inside a RadWindow owned by the main window. Cancel closes that window. OK reads the installer
 * path from setup.txt in the installation directory, deletes a file whose name is derived from
 * that path, and launches the setup silently.
 */
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class CheckForUpdateViewModel : DialogViewModelBase
    {
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(CheckForUpdateViewModel));

        /// <summary>
        /// Created once in the constructor and shared by ShowDialog and OnCancelCommand, so Cancel
        /// closes the same window that was shown.
        /// </summary>
        RadWindow dialog;
        private List<ReleaseNotes> m_releaseNotesList;

        public CheckForUpdateViewModel(UpdateInfo info)
        {
            this.dialog = new RadWindow() { ResizeMode = ResizeMode.NoResize };

            Release[] releaseNotesArray = info.releaseNotes;
            ReleaseNotesList = GetReleaseNotesList(releaseNotesArray);

            CancelCommand = new RelayCommand(OnCancelCommand);
            OkCommand = new RelayCommand(OnOkCommand);
        }

        public ICommand CancelCommand { get; set; }
        public ICommand OkCommand { get; set; }

        public List<ReleaseNotes> ReleaseNotesList
        {
            get { return this.m_releaseNotesList; }
            set { Set(() => ReleaseNotesList, ref m_releaseNotesList, value); }
        }
        
        public override void ShowDialog()
        {
            this.dialog.Header = Resources.NewVersionAvailable;
            this.dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owning the dialog by the main window lets CenterOwner place it over that window.
            this.dialog.Owner = Application.Current.MainWindow;

            CheckForUpdateControl uc = new CheckForUpdateControl();
            // The control binds to this instance, which gives its buttons access to CancelCommand
            // and OkCommand.
            uc.DataContext = this;
            this.dialog.Content = uc;
            this.dialog.ShowDialog();
        }

        private void OnCancelCommand()
        {
            this.dialog.Close();
        }

        private void OnOkCommand()
        {
            string setupFileName = "setup.txt";
            // The first line of this file is taken as the full path of the setup executable.
            string path = PropertyUtil.GetAppInstallationDirectory() + "\\" + setupFileName;
            LOG.Info(path);
            if (File.Exists(path))
            {
                // Only the first line is read; any further lines are ignored.
                string setupPath = File.ReadLines(path).First();
                LOG.Info(setupPath);

                try
                {
                    // Keeps the text before the first underscore and appends the literal
                    // "_3.0.exe", so a path like Prefix_Other.exe yields Prefix_3.0.exe; any
                    // failure here is only logged, and the launch below still runs.
                    string currentInstallerPath = setupPath.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries)[0] + "_3.0.exe";
                    if (File.Exists(currentInstallerPath))
                    {
                        File.Delete(currentInstallerPath);
                    }
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
               
                try
                {
                    // The "runas" verb requests elevation, and "/SILENT" is passed to the
                    // installer as its argument.
                    ProcessStartInfo proc = new ProcessStartInfo(setupPath)
                    {
                        Verb = "runas",
                        Arguments = "/SILENT"
                    };

                    Process.Start(proc);
                }
                catch (System.ComponentModel.Win32Exception win32Ex)
                {
                    // The access-denied alert appears only when the message contains this text;
                    // all other Win32 errors are only logged.
                    if (win32Ex.Message.Contains("The operation was canceled by the user"))
                    {
                        UIManager.ShowPopupAlert(Resources.Error, Resources.AccessIsDenied); 
                    }
                    LOG.Error(win32Ex);
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
            }
            else
            {
                // Without setup.txt nothing is launched, and the user is asked to download again.
                UIManager.ShowPopupAlert(Resources.CheckForUpdate, Resources.DownloadAgain);
            }
        }


        private List<ReleaseNotes> GetReleaseNotesList(Release[] releaseNotesArray)
        {
            List<ReleaseNotes> result = new List<ReleaseNotes>();

            // Each release yields one ReleaseNotes entry, in the order of the input array.
            foreach (Release release in releaseNotesArray)
            {
                if (release.releaseDate != null)
                {
                    // Keeps the text before the first "T" and writes it back onto the passed
                    // Release, so the caller's object is changed too.
                    string[] date = release.releaseDate.Split(new string[] { "T" }, StringSplitOptions.RemoveEmptyEntries);
                    release.releaseDate = date[0];
                }
                ReleaseNotes notes = new ReleaseNotes();
                notes.Release = release;
                // Splits on Windows or Unix line breaks and drops blank lines.
                string[] strNotes = release.description.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                notes.Descriptions = new List<Notes>();
                foreach (string note in strNotes)
                {
                    // Splits at the first colon only, so any later colons stay in the feature
                    // text.
                    string[] status = note.Split(new char[] { ':' }, 2);
                    string statusStr;
                    string featureStr;

                    // A line without a colon becomes an Updated note whose feature is the whole,
                    // untrimmed line.
                    if (status.Length == 1)
                    {
                        statusStr = Resources.ReleaseNote_Updated;
                        featureStr = note;
                    }
                    else
                    {
                        // "BUG FIX" is tested before "NEW", so "New bug fix: x" counts as a bug
                        // fix; "Bug Fix: crash on save" gives status BugFix and feature "crash on
                        // save".
                        if (status[0].ToUpper().Contains("BUG FIX"))
                        {
                            statusStr = Resources.ReleaseNote_BugFix;
                        }
                        else if (status[0].ToUpper().Contains("NEW"))
                        {
                            statusStr = Resources.ReleaseNote_New;
                        }
                        else
                        {
                            statusStr = Resources.ReleaseNote_Updated;
                        }
                        // Only the text after the colon is trimmed and kept; the prefix is used
                        // only to pick the status.
                        featureStr = status[1].Trim();
                    }
                    notes.Descriptions.Add(new Notes() { Status = statusStr, Feature = featureStr });
                }
                result.Add(notes);
            }
            return result;
        }
    }

    public class ReleaseNotes
    {
        private Release m_release;
        private List<Notes> m_notesList;
        public Release Release
        {
            get { return this.m_release; }
            set { m_release = value; }
        }
        public List<Notes> Descriptions
        {
            get { return this.m_notesList; }
            set { m_notesList = value; }
        }
    }

    public class Notes
    {
        private string m_status;
        private string m_feature;

        public string Status
        {
            get { return this.m_status; }
            set { m_status = value; }
        }
        public string Feature
        {
            get { return this.m_feature; }
            set { m_feature = value; }
        }
    }
}
