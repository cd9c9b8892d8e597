/*
 * Drives a modal window for naming, saving and deleting an export template built from an
 * ExportViewModel's mappings. The constructor that takes the export view model fills in a default
 * name, and ShowDialog hosts AddExportTemplateControl in a reused RadWindow. The save and delete
 * commands both pass through OnValidate before calling the file persistence service under the
 * export-template group. In the service callback, the parent's CurrentTemplate is updated only
 * when EntitySelected has a subscriber. After a save or a confirmed delete, a success message goes
 * to MainViewModel and the window closes.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using Dalteren.transactions.UI.WinUI.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class AddExportTemplateViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once per view model and reused by ShowDialog and by both closing paths.
        /// </summary>
        private Telerik.Windows.Controls.RadWindow m_dialog;
        public event System.Action EntitySelected;

        public AddExportTemplateViewModel()
        {
            m_dialog = new Telerik.Windows.Controls.RadWindow
            {
                ResizeMode = ResizeMode.NoResize
            };

            SaveTemplateCommand = new RelayCommand(OnSaveTemplateCommand);
            DeleteTemplateCommand = new RelayCommand(OnDeleteTemplateCommand);
        }

        public AddExportTemplateViewModel(ExportViewModel exportViewModel) : this()
        {
            m_exportViewModel = exportViewModel;
            // The default name is the entity name, a space, and the current local time in the
            // culture's default DateTime format.
            TemplateName = string.Format("{0} {1}", exportViewModel.EntityName, DateTime.Now);
            Constants.ConvertToEntity(exportViewModel.EntityName);
        }

        public ICommand SaveTemplateCommand { get; private set; }
        public ICommand DeleteTemplateCommand { get; private set; }

        /// <summary>
        /// Must be assigned before the save command runs, since saving writes TemplateName into its
        /// Name.
        /// </summary>
        private Dalteren.Mapping.MappingConfig m_userMappings = null;
        public Dalteren.Mapping.MappingConfig UserMappings
        {
            get { return m_userMappings; }
            set { Set(() => UserMappings, ref m_userMappings, value); }
        }

        private string m_templateName = null;
        [Display(Name = "Template_Name", ResourceType = typeof(Resources))]
        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Resources))]
        public string TemplateName
        {
            get { return m_templateName; }
            set { Set(() => TemplateName, ref m_templateName, value); }
        }

        private ExportViewModel m_exportViewModel = null;

        /// <summary>
        /// Starts as Visibility.Visible, the enum's default value, until a caller sets it.
        /// </summary>
        private Visibility m_isDeleteButtonVisible;
        public Visibility IsDeleteButtonVisible
        {
            get { return m_isDeleteButtonVisible; }
            set { Set(() => IsDeleteButtonVisible, ref m_isDeleteButtonVisible, value); }
        }

        public override void ShowDialog()
        {
            var view = new AddExportTemplateControl();
            m_dialog.Owner = Application.Current.MainWindow;
            m_dialog.Header = Properties.Resources.Template_Details;
            view.DataContext = this;
            m_dialog.Content = view;
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        private bool OnValidate()
        {
            // A name equal to either reserved template name, ignoring case, is rejected here, so
            // Validate is never called for it.
            if (!string.IsNullOrEmpty(TemplateName) && (TemplateName.ToLower() == Constants.NEW_EXPORT_TEMPLATE.ToLower()
                      || TemplateName.ToLower() == Constants.TRANSACTIONS_FOR_REPORTING.ToLower()))
                return false;
            Validate(() => TemplateName, TemplateName);
            // Success depends on errorMessages being empty once Validate has run for TemplateName.
            return errorMessages.Count == 0;
        }

        private void OnSaveTemplateCommand()
        {
            if (OnValidate())
            {
                this.UserMappings.Name = TemplateName;
                // The success message and Close below run as soon as AddFile returns, whether or
                // not this callback has run yet.
                ServiceFactory.FilePersistenceService.AddFile(Constants.GROUP_EXPORT_TEMPLATE, TemplateName, UserMappings, () =>
                {
                    if (EntitySelected != null)
                    {
                        EntitySelected();
                        // EntitySelected fires before CurrentTemplate changes, which is the
                        // reverse of the order in the delete path.
                        m_exportViewModel.CurrentTemplate = TemplateName;
                    }
                });
                MessengerInstance.Send<string, MainViewModel>(Resources.SavedSuccessfully);
                m_dialog.Close();
            }
        }

        private void OnDeleteTemplateCommand()
        {
            // Delete also requires a name that passes validation, so a reserved name never reaches
            // the confirmation.
            if (OnValidate())
                Telerik.Windows.Controls.RadWindow.Confirm(Resources.TemplateDeleteConfirmation, OnDelete);
        }

        private void OnDelete(object sender, Telerik.Windows.Controls.WindowClosedEventArgs e)
        {
            // DialogResult is a nullable bool, so a window closed without a choice is treated the
            // same as false.
            if (e.DialogResult == true)
            {
                ServiceFactory.FilePersistenceService.DeleteFile(Constants.GROUP_EXPORT_TEMPLATE, TemplateName, () =>
                {
                    if (EntitySelected != null)
                    {
                        // The parent falls back to the new-template entry before subscribers are
                        // notified.
                        m_exportViewModel.CurrentTemplate = Constants.NEW_EXPORT_TEMPLATE;
                        EntitySelected();
                    }
                });
                MessengerInstance.Send<string, MainViewModel>(Resources.DeletedSuccessfully);
                m_dialog.Close();
            }
        }
    }
}
