using Autodesk.Revit.UI;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using PELBEDEX.DFR.ViewModels;
using Serilog;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// The Drawing Finder pane: the RFA and DWG catalogue browsers and the downloaded lists. It
    /// stands in namespace PELBEDEX.DFR, where RequestHandler reads it.
    /// </summary>
    public partial class DrawingFinderPage : Page, IDockablePaneProvider
    {
        /// <summary>
        /// The page of the running add-in.
        /// </summary>
        public static DrawingFinderPage Main { get; private set; }

        public DrawingFinderPage(ExternalEvent exEvent, RequestHandler handler)
        {
            InitializeComponent();
            Main = this;

            // Revit's own folder is not writable, so the browsers keep their data per user. This
            // must be set before the bound addresses start the browsers.
            string userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PELBEDEX", "DFR", "WebView2");
            RevitBrowser.CreationProperties = new CoreWebView2CreationProperties { UserDataFolder = userDataFolder };
            DWGBrowser.CreationProperties = new CoreWebView2CreationProperties { UserDataFolder = userDataFolder };
            RevitBrowser.CoreWebView2InitializationCompleted += Browser_CoreWebView2InitializationCompleted;
            DWGBrowser.CoreWebView2InitializationCompleted += Browser_CoreWebView2InitializationCompleted;

            DataContext = new DrawingFinderVM(this, exEvent, handler);
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            data.InitialState = new DockablePaneState { DockPosition = DockPosition.Right };
        }

        #region Browsers

        /// <summary>
        /// Joins a ready browser to the view model's loading status and download handler.
        /// </summary>
        private void Browser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            try
            {
                if (!e.IsSuccess)
                {
                    Log.Error(e.InitializationException, "WebView2 initialization");
                    return;
                }

                var vm = (DrawingFinderVM)DataContext;
                CoreWebView2 coreWebView2 = ((WebView2)sender).CoreWebView2;
                coreWebView2.ContentLoading += vm.CoreWebView2_ContentLoading;
                coreWebView2.DOMContentLoaded += vm.CoreWebView2_DOMContentLoaded;
                coreWebView2.DownloadStarting += vm.webView2DownloadHandler.CoreWebView2_DownloadStarting;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Browser_CoreWebView2InitializationCompleted");
            }
        }

        private void ShowRFABrowser_Click(object sender, RoutedEventArgs e)
        {
            ShowBrowser(RevitBrowser, DWGBrowser);
        }

        private void ShowDWGBrowser_Click(object sender, RoutedEventArgs e)
        {
            ShowBrowser(DWGBrowser, RevitBrowser);
        }

        private void ShowBrowser(WebView2 shown, WebView2 hidden)
        {
            DownloadedDrawings.Visibility = Visibility.Collapsed;
            BrowsersSwitch.Visibility = Visibility.Collapsed;
            Browsers.Visibility = Visibility.Visible;
            hidden.Visibility = Visibility.Collapsed;
            shown.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the downloaded lists; the view model loads the 3D RFA list when they appear.
        /// </summary>
        private void ShowDownloadedDrawings_Click(object sender, RoutedEventArgs e)
        {
            Browsers.Visibility = Visibility.Collapsed;
            BrowsersSwitch.Visibility = Visibility.Collapsed;
            DownloadedDrawings.Visibility = Visibility.Visible;
        }

        #endregion

        #region Downloaded lists

        private void ListBox3DRFADownloadedDrawings_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ((DrawingFinderVM)DataContext).ListBox3DRFADownloadedDrawings_ScrollChanged(IsScrolledToEnd(e));
        }

        private void ListBox2DRFADownloadedDrawings_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ((DrawingFinderVM)DataContext).ListBox2DRFADownloadedDrawings_ScrollChanged(IsScrolledToEnd(e));
        }

        private void ListBox2DDWGDownloadedDrawings_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ((DrawingFinderVM)DataContext).ListBox2DDWGDownloadedDrawings_ScrollChanged(IsScrolledToEnd(e));
        }

        /// <summary>
        /// True when the user scrolled down to the end of a list, which then gets a row more.
        /// </summary>
        private static bool IsScrolledToEnd(ScrollChangedEventArgs e)
        {
            return e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight;
        }

        #endregion
    }
}
