/*
 * Provides a single shared, bindable base font size, starting at 12, through a lazily created
 * singleton.
 */
using GalaSoft.MvvmLight;
using System;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public sealed class ApplicationViewModel : ViewModelBaseEx
    {
        // Singleton
        #region Fields

        int baseFont;
        static volatile ApplicationViewModel instance;
        static object syncRoot = new Object();

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        ApplicationViewModel()
        {
            baseFont = 12;
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static ApplicationViewModel Instance
        {
            get
            {
                // This is double-checked locking. The outer test skips the lock once the instance
                // exists, the inner test stops two threads that both saw null from each creating
                // an instance, and volatile makes the finished instance visible across threads.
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

        public int BaseFont
        {
            get { return baseFont; }
            set { Set(()=> BaseFont, ref baseFont, value); }
        }

    }
}
