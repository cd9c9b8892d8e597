/*
 * Shows a modal dialog where the user picks one image file and then converts it to Excel on a
 * background task. ShowDialog builds the dialog content with this view model as its DataContext.
 * The browse command stores the chosen path in ImageFilePath, and the convert command passes that
 * stored path to the converter.
 */
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Controls;
using Application = System.Windows.Application;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Windows;
using System.Windows.Forms;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ImageToExcelViewModel : DialogViewModelBase
    {
        /// <summary>
        /// One window is created per view model and reused by every ShowDialog call.
        /// </summary>
        private RadWindow dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };

        private string m_imageFilePath;
        public string ImageFilePath
        {
            get
            {
                return m_imageFilePath;
            }
            set
            {
                // The MvvmLight Set helper raises a change notification only when the new path
                // differs from the old one.
                Set(() => ImageFilePath, ref m_imageFilePath, value);
            }
        }

        public ICommand BrowseCommand { get; set; }
        public ICommand ConvertToExcelCommand { get; set; }

        public ImageToExcelViewModel()
        {
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            ConvertToExcelCommand = new RelayCommand(OnConvertToExcelCommand);
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.ConvertToExcel;
            dialog.Owner = Application.Current.MainWindow;
            var imageToExcelControl = new ImageToExcelControl();
            imageToExcelControl.DataContext = this;
            dialog.Content = imageToExcelControl;

            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Multiselect is off, so at most one file is returned. If the dialog is cancelled,
        /// ImageFilePath keeps its previous value.
        /// </summary>
        private void OnBrowseCommand()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.ShowReadOnly = true;
            dlg.Multiselect = false;
            // The part before "|" is the label shown in the dialog, and the part after it lists
            // the allowed patterns separated by semicolons.
            dlg.Filter = "*.Image Files(*.jpg,*.jpeg,*.bmp,*.bmp,*.png,*.gif,*.tif)|*.jpg;*.jpeg;*.bmp;*.bmp;*.png;*.gif;*.tif";

            //Show the dialog box.
            if (dlg.ShowDialog() == DialogResult.OK && dlg.FileNames.Count() > 0)
            {
                ImageFilePath = dlg.FileNames[0];
            }
        }

        /// <summary>
        /// Reads the backing field, so it converts the path that Browse last stored. ShowBusy is
        /// cleared inside the task once the conversion call returns.
        /// </summary>
        private void OnConvertToExcelCommand()
        {
            ShowBusy = true;

            RunTaskInBackground(() =>
            {
                ImageToExcel.ConvertImageToExcel(m_imageFilePath);

                ShowBusy = false;
            });
        }
    }
}
