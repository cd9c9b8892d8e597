using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Must run before Main is read; the locator is normally created from XAML resources at
            // startup for this reason.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // SimpleIoc hands out a single shared MainViewModel, which ViewModelBaseEx relies on
            // for busy and navigation state.
            SimpleIoc.Default.Register<MainViewModel>();
        }

       

        public static void Cleanup()
        {
        }
    }
}
