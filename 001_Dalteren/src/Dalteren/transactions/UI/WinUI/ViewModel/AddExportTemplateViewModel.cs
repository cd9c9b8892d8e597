/*
 * Names, saves or deletes an export mapping template in a modal dialog. The constructor that takes
 * the export view model proposes a name and keeps that view model, so the persistence callbacks
 * can set its current template; UserMappings must be assigned before saving. Both commands first
 * validate the name. They then call the file persistence service under the export-template group,
 * send a message to the main view model and close the single window created in the constructor.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using SR = Dalteren.transactions.UI.WinUI.Properties.Resources;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class AddExportTemplateViewModel : DialogViewModelBase
    {
        public AddExportTemplateViewModel()
        {
            // The window is created once and kept in a field so the save and delete handlers close
            // the same window that ShowDialog opened.
            m_dialog = new RadWindow();
            m_dialog.ResizeMode = ResizeMode.NoResize;

            SaveTemplateCommand = new RelayCommand(OnSaveTemplateCommand);
            DeleteTemplateCommand = new RelayCommand(OnDeleteTemplateCommand);
        }

        public event Action EntitySelected;

        RadWindow m_dialog;
        ICommand saveTemplateCommand;
        ICommand deleteTemplateCommand;
        MappingConfig m_userMappings;
        string m_templateName;
        ExportViewModel m_exportViewModel;
        /// <summary>
        /// This defaults to Visibility.Visible, the enum's zero value, until a caller sets it.
        /// </summary>
        Visibility m_isDeleteButtonVisible;

        public AddExportTemplateViewModel(ExportViewModel exportViewModel) : this()
        {
            m_exportViewModel = exportViewModel;
            // The proposed name is the entity name, an underscore and the current time formatted
            // by the current culture; the user can edit it before saving.
            TemplateName = string.Format("{0}_{1}", exportViewModel.EntityName, DateTime.Now);
            var entity = Constants.ConvertToEntity(exportViewModel.EntityName);
        }

        public ICommand SaveTemplateCommand
        {
            get { return saveTemplateCommand; }
            private set { saveTemplateCommand = value; }
        }

        public ICommand DeleteTemplateCommand
        {
            get { return deleteTemplateCommand; }
            private set { deleteTemplateCommand = value; }
        }

        public MappingConfig UserMappings
        {
            get { return m_userMappings; }
            set { Set(()=> UserMappings, ref m_userMappings, value); }
        }

        /// <summary>
        /// Gets or sets the TemplateName
        /// </summary>
        [Display(Name = "Template_Name", ResourceType = typeof(SR))]
        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(SR))]
        public string TemplateName
        {
            get { return m_templateName; }
            set { Set(() => TemplateName, ref m_templateName, value); }
        }

        public Visibility IsDeleteButtonVisible
        {
            get { return m_isDeleteButtonVisible; }
            set { Set(() => IsDeleteButtonVisible, ref m_isDeleteButtonVisible, value); }
        }

        public override void ShowDialog()
        {
            var content = new AddExportTemplateControl();
            m_dialog.Owner = System.Windows.Application.Current.MainWindow;
            m_dialog.Header = SR.Template_Details;
            content.DataContext = this;
            m_dialog.Content = content;
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        /// <summary>
        /// Returns false for a name equal, ignoring case, to the new or default template resource
        /// names, and records no error message in that case. Otherwise the result is true only if
        /// errorMessages is empty after Validate runs for TemplateName. A null or empty name skips
        /// the reserved-name check and goes straight to Validate, where the Required attribute
        /// applies.
        /// </summary>
        bool OnValidate()
        {
            if (!string.IsNullOrEmpty(TemplateName))
            {
                if (TemplateName.ToLower() == SR.NEW_TEMPLATE_NAME.ToLower() ||
                    TemplateName.ToLower() == SR.DEFAULT_TEMPLATE_NAME.ToLower())
                {
                    return false;
                }
            }

            Validate(() => TemplateName, TemplateName);
            return errorMessages.Count == 0;
        }

        void OnSaveTemplateCommand()
        {
            if (OnValidate())
            {
                UserMappings.Name = TemplateName;
                // The callback raises EntitySelected and then points the export view model at the
                // saved name; it does neither when EntitySelected has no subscriber.
                ServiceFactory.FilePersistenceService.AddFile(Constants.GROUP_EXPORT_TEMPLATE, TemplateName, UserMappings, () =>
                {
                    if (EntitySelected != null)
                    {
                        EntitySelected();
                        m_exportViewModel.CurrentTemplate = TemplateName;
                    }
                });

                // The message is sent once AddFile returns, and then the dialog closes; neither
                // step checks whether the callback has run.
                MessengerInstance.Send<string, MainViewModel>(SR.SavedSuccessfully);
                m_dialog.Close();
            }
        }

        void OnDeleteTemplateCommand()
        {
            if (OnValidate())
            {
                // Deletion happens only in OnDelete, after the user confirms.
                RadWindow.Confirm(SR.Delete_Template, OnDelete);
            }
        }

        void OnDelete(object sender, WindowClosedEventArgs e)
        {
            // DialogResult is a nullable bool, so a window closed without a choice counts as
            // declining.
            if (e.DialogResult == true)
            {
                ServiceFactory.FilePersistenceService.DeleteFile(Constants.GROUP_EXPORT_TEMPLATE, TemplateName, () =>
                {
                    if (EntitySelected != null)
                    {
                        // Unlike saving, the current template is reset to the default before
                        // EntitySelected is raised, so subscribers see the reset value.
                        m_exportViewModel.CurrentTemplate = Constants.DEFAULT_TEMPLATE;
                        EntitySelected();
                    }
                });

                MessengerInstance.Send<string, MainViewModel>(SR.DeletedSuccessfully);
                m_dialog.Close();
            }
        }
    }
}
