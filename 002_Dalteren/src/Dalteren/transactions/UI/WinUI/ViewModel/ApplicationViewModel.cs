/*
 * Holds an application-wide display setting, the base font size, in one lazily created shared
 * instance.
 */
using GalaSoft.MvvmLight;
using System;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public sealed class ApplicationViewModel : ViewModelBaseEx
    {
        private int baseFont;

        public static ApplicationViewModel Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the first check from each
                // building one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ApplicationViewModel();
                    }
                }
                return instance;
            }
        }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        ApplicationViewModel()
        {
            baseFont = 12;
        }

        #endregion // Constructor
        /// <summary>
        /// Volatile, so a thread reading outside the lock sees a fully published instance.
        /// </summary>
        private static volatile ApplicationViewModel instance;
        private static object syncRoot = new Object();


        #region Properties

        public int BaseFont
        {
            get { return baseFont; }
            set { Set(() => BaseFont, ref baseFont, value); }
        }

        #endregion
    }

}
