/*
 * Asks for a name and saves the import view model's currently selected field mapping under it.
 * ShowDialog prefills the name from the selected mapping. SaveCommand validates the name and hands
 * it, trimmed, to the field-mapping manager, while CancelCommand just closes the window.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

using Dalteren.transactions.UI.WinUI.Controls;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
 public  class SaveMappingViewModel : DialogViewModelBase
 {
     private RadWindow dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };
     private string mappingName;
		public ICommand CancelCommand { get; set; }
		public ICommand SaveCommand { get; set; }
     private string m_validationMessage;
		private ImportViewModel importViewModel;


     public string MappingName
     {
         get { return mappingName; }
         set { Set(() => MappingName, ref mappingName, value); }
     }

     public string ValidationMessage
     {
         get { return m_validationMessage; }
         set { Set(() => ValidationMessage, ref m_validationMessage, value); }
     }

     public SaveMappingViewModel(ImportViewModel importViewModel)
     {
         this.importViewModel = importViewModel;
         CancelCommand = new RelayCommand(OnCancelCommand);
         SaveCommand = new RelayCommand(OnSaveCommand);
     }

     public override void ShowDialog()
     {
         // A name starting with "Imported Mappings" is not offered as the default, so MappingName
         // keeps whatever value it already had, which is null the first time the dialog is shown.
         if (!importViewModel.FieldMappingManager.SelectedMapping.Name.StartsWith("Imported Mappings"))
           MappingName= importViewModel.FieldMappingManager.SelectedMapping.Name;
         // Set title.
         dialog.Header = Resources.SaveMapping;
         // Set content.
         var saveMappingControl = new SaveMappingControl();
         saveMappingControl.DataContext = this;
         dialog.Content = saveMappingControl;
         dialog.Owner = (ContentControl)Application.Current.MainWindow;
         dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

         dialog.ShowDialog();
     }

     private void OnCancelCommand()
     {
         dialog.Close();
     }

     private void OnSaveCommand()
     {
         if (!Validate())
          return;

         try
         {
             // The name is trimmed here, so "  Daily  " is stored as "Daily".
             importViewModel.FieldMappingManager.SaveMappingInStore(mappingName.Trim(), false);
         }
         catch (InvalidDataException ex)
         {
             // An InvalidDataException from the store is shown to the user, and the window is
             // closed afterwards whether or not the save threw.
             MessageBox.Show(ex.Message);
         }
         dialog.Close();
     }

     private bool Validate()
     {
         // A whitespace-only name counts as empty, matching the trim applied on save; the message
         // appears through ValidationMessage and the window stays open.
         if (mappingName == null || mappingName.Trim() == string.Empty)
         {
             ValidationMessage = Resources.NameNotEmpty;
             return false;
         }

         return true;
     }
 }
}
