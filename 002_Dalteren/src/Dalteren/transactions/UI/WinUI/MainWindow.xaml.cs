using CommonServiceLocator;
using Dalteren.transactions.UI.WinUI.EventArgs;
using Dalteren.transactions.UI.WinUI.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: shows MainViewModel's selected page.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The splash screen was the application's first window; the view models reach this one through MainWindow.
            Application.Current.MainWindow = this;
            DataContext = ServiceLocator.Current.GetInstance<MainViewModel>();
            Messenger.Default.Register<ScreenShotArgs>(this, message => OnTakeScreenshot());
        }

        /// <summary>
        /// Saves a PNG of the window to the file the user picks; cancelling the dialog saves nothing.
        /// </summary>
        private void OnTakeScreenshot()
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "Screenshot_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            saveFileDialog.DefaultExt = ".png";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = "PNG Files (*.png)|*.png";
            if (saveFileDialog.ShowDialog() == true)
            {
                // The window's content fills its client area, so its size is the picture's.
                var content = (FrameworkElement)Content;
                var dpi = VisualTreeHelper.GetDpi(content);
                var bitmap = new RenderTargetBitmap((int)(content.ActualWidth * dpi.DpiScaleX), (int)(content.ActualHeight * dpi.DpiScaleY), dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
                bitmap.Render(content);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (var stream = File.Create(saveFileDialog.FileName))
                    encoder.Save(stream);
            }
        }
    }
}
