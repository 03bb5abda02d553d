using Autodesk.Revit.UI;
using PELBEDEX.DFR.Commands;
using PELBEDEX.DFR.Views;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// The add-in Revit loads through PELBEDEX.DFR.addin: it loads the language and location
    /// tables, registers the Drawing Finder pane and adds the ribbon buttons.
    /// </summary>
    public class DFRApplication : IExternalApplication
    {
        #region Public properties

        /// <summary>
        /// The id the Drawing Finder pane is registered under.
        /// </summary>
        public static readonly DockablePaneId DrawingFinderPaneId = new DockablePaneId(new Guid("6C1F3A52-9E0B-4D47-8A63-2B5E7D9F4C18"));

        /// <summary>
        /// The running add-in, set by OnStartup.
        /// </summary>
        public static DFRApplication thisApp;

        public string CurrentLanguage { get; set; }

        public int Revit_Version { get; set; }

        /// <summary>
        /// Language name -> (text key -> text).
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> DictionaryLanguages { get; set; }

        /// <summary>
        /// Location name -> (key -> text).
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> DictionaryLocations { get; set; }

        /// <summary>
        /// The Drawing Finder page that provides the dockable pane.
        /// </summary>
        public IDockablePaneProvider DrawingFinderView { get; set; }

        #endregion

        #region IExternalApplication

        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                thisApp = this;
                Log.Logger = new LoggerConfiguration()
                    .WriteTo.File(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PELBEDEX", "DFR", "Logs", "DFR-.log"), rollingInterval: RollingInterval.Day)
                    .CreateLogger();
                Revit_Version = int.Parse(application.ControlledApplication.VersionNumber);
                LoadTables();

                // The page's view model raises the external event; Revit runs the handler.
                var handler = new RequestHandler();
                var page = new DrawingFinderPage(ExternalEvent.Create(handler), handler);
                DrawingFinderView = page;
                application.RegisterDockablePane(DrawingFinderPaneId, Utility.ConvertToSelectedLang("Drawing Finder", CurrentLanguage), page);

                string assemblyPath = Assembly.GetExecutingAssembly().Location;
                RibbonPanel panel = application.CreateRibbonPanel("Drawing Finder");
                panel.AddItem(new PushButtonData("DrawingFinder", Utility.ConvertToSelectedLang("Drawing Finder", CurrentLanguage), assemblyPath, typeof(CDrawingFinder).FullName));
                panel.AddItem(new PushButtonData("Settings", Utility.ConvertToSelectedLang("Settings", CurrentLanguage), assemblyPath, typeof(CSettings).FullName));
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "OnStartup");
                return Result.Failed;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            Log.CloseAndFlush();
            return Result.Succeeded;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the language and location tables from the Resources folder, and the current
        /// language from .config: its CurrentLanguage, else its StandardLanguage.
        /// </summary>
        public void LoadTables()
        {
            string resourcesPath = FileUtility.GetApplicationResourcesPath();
            DictionaryLanguages = ReadTables(Path.Combine(resourcesPath, "Languages"));
            DictionaryLocations = ReadTables(Path.Combine(resourcesPath, "Locations"));
            Dictionary<string, string> config = FileUtility.ReadKeyValuePairsFromFile(Path.Combine(resourcesPath, ".config"));
            if (!config.TryGetValue("CurrentLanguage", out string language))
            {
                config.TryGetValue("StandardLanguage", out language);
            }

            CurrentLanguage = language;
        }

        /// <summary>
        /// Reads the tables of a folder as the import writes them: one file ".NN_NAME" a table,
        /// keyed by NAME, with one line "key|text\$" a text.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> ReadTables(string folder)
        {
            var tables = new Dictionary<string, Dictionary<string, string>>();
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f))
            {
                string fileName = Path.GetFileName(file);
                var table = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(file))
                {
                    int separator = line.IndexOf('|');
                    if (separator < 0)
                    {
                        continue;
                    }

                    string text = line.Substring(separator + 1);
                    table[line.Substring(0, separator)] = text.EndsWith("\\$") ? text.Substring(0, text.Length - 2) : text;
                }

                tables[fileName.Substring(fileName.IndexOf('_') + 1)] = table;
            }

            return tables;
        }

        /// <summary>
        /// Tells the user that the imported language applies once Revit is opened again.
        /// </summary>
        public void ShowChangeLanguage()
        {
            new InforChangedLanguageView().ShowDialog();
        }

        #endregion
    }
}
