/*
 * Runs the dialog that names and saves the field mapping of the ImportViewModel given to the
 * constructor. ShowDialog fills in the name of the selected mapping, opens SaveMappingControl
 * bound to this model, and blocks until the dialog closes. Save checks the name, then saves the
 * trimmed name through the import model's FieldMappingManager. Cancel only closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Controls;
using System.IO;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class SaveMappingViewModel : DialogViewModelBase
    {
        private ImportViewModel importViewModel;
        private RadWindow dialog = new RadWindow {ResizeMode = ResizeMode.NoResize};

        public SaveMappingViewModel(ImportViewModel importViewModel)
        {
            this.importViewModel = importViewModel;

            CancelCommand = new RelayCommand(OnCancelCommand);
            SaveCommand = new RelayCommand(OnSaveCommand);
        }


        public ICommand CancelCommand { get; set; }

        public ICommand SaveCommand { get; set; }


        private string mappingName;

        public string MappingName
        {
            get { return mappingName; }
            set { Set(() => MappingName, ref mappingName, value); }
        }


        private string m_validationMessage;

        public string ValidationMessage
        {
            get { return m_validationMessage; }
            set { Set(() => ValidationMessage, ref m_validationMessage, value); }
        }

        public override void ShowDialog()
        {
            // A mapping whose name starts with "Default" does not fill in the name. On a first
            // showing MappingName stays null, so the user must type a new name.
            if (!importViewModel.FieldMappingManager.SelectedMapping.Name.StartsWith("Default"))
                MappingName = importViewModel.FieldMappingManager.SelectedMapping.Name;

            dialog.Header = Resources.SaveMapping;

            var saveMappingControl = new SaveMappingControl {DataContext = this};
            dialog.Content = saveMappingControl;
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }


        private void OnCancelCommand()
        {
            dialog.Close();
        }

        private void OnSaveCommand()
        {
            // A failed check leaves the dialog open, with the reason in ValidationMessage.
            if(!Validate()) return;

            try
            {
                importViewModel.FieldMappingManager.SaveMappingInStore(mappingName.Trim(), false);
            }
            catch (InvalidDataException ex)
            {
                // The error text is shown here, and the dialog still closes below. Exceptions of
                // any other type are not caught here.
                MessageBox.Show(ex.Message);
            }

            dialog.Close();
        }

        private bool Validate()
        {
            // Null, empty and whitespace-only names such as "   " are rejected, because a name is
            // saved in its trimmed form.
            if (mappingName == null || mappingName.Trim() == string.Empty)
            {
                ValidationMessage = Resources.NameNotEmpty;
                return false;
            }

            return true;
        }
    }
}
