/*
 * Makes MVVM Light's SimpleIoc container the CommonServiceLocator provider and registers
 * MainViewModel in it. The view models call ServiceLocator.Current to resolve that same shared
 * MainViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main
        {
            get
            {
                // SimpleIoc returns the same default instance on every call, so all view models
                // share one MainViewModel.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}
