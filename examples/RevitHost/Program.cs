// Example host: plays Revit's part with the Revit stand-in in stubs/ and no more. It starts the
// add-in, shows its registered pane in a window and runs the external events the add-in raises.
// It needs WPF and WebView2, so it runs on Windows only.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PELBEDEX.DFR;
using System;
using System.Windows;
using System.Windows.Threading;

namespace RevitHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var uiapp = new UIApplication(new Document(), new Rectangle(0, 0, (int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight));
            var addIn = new DFRApplication();
            if (addIn.OnStartup(new UIControlledApplication(uiapp, "2024")) != Result.Succeeded)
            {
                return;
            }

            var pane = new DockablePaneProviderData();
            addIn.DrawingFinderView.SetupDockablePane(pane);
            var window = new Window { Title = "Drawing Finder", Width = 480, Height = 800, Content = pane.FrameworkElement };

            // Revit runs raised external events when it is idle.
            var idle = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            idle.Tick += (sender, e) => ExternalEvent.ExecutePending(uiapp);
            idle.Start();

            new Application().Run(window);
            addIn.OnShutdown(null);
        }
    }
}
