using System;
using System.IO;
using System.Windows.Media;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// The user's settings, kept across Revit sessions in a key/value file under the user's
    /// application data. The brushes are made on each read, so that no field holds a WPF type.
    /// </summary>
    public static class Settings
    {
        #region Private properties

        private const string RFACatalogueLink = "https://drawings.example/resources/drawings?v=%3Arelevance%3AdrawingFileType%3ARFA";

        private static string SettingsFilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PELBEDEX", "DFR", "Settings.ini");

        #endregion

        #region Browser

        public static bool IsTestingMode
        {
            get => bool.Parse(Read(nameof(IsTestingMode), bool.FalseString));
            set => Save(nameof(IsTestingMode), value.ToString());
        }

        public static string TestingLink
        {
            get => Read(nameof(TestingLink), RFACatalogueLink);
            set => Save(nameof(TestingLink), value);
        }

        /// <summary>
        /// The RFA browser's address: the testing link in testing mode, else the RFA catalogue.
        /// </summary>
        public static string RevitLink => IsTestingMode ? TestingLink : RFACatalogueLink;

        #endregion

        #region Downloaded folders

        /// <summary>
        /// The folder RFA downloads are saved in; created when missing.
        /// </summary>
        public static string RFADownloadedFolder
        {
            get => GetFolder(nameof(RFADownloadedFolder), DefaultRFADownloadedFolder);
            set => Save(nameof(RFADownloadedFolder), value);
        }

        /// <summary>
        /// The folder DWG downloads are saved in; created when missing.
        /// </summary>
        public static string DWGDownloadedFolder
        {
            get => GetFolder(nameof(DWGDownloadedFolder), DefaultDWGDownloadedFolder);
            set => Save(nameof(DWGDownloadedFolder), value);
        }

        public static string DefaultRFADownloadedFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PELBEDEX", "RFA", "Drawings");

        public static string DefaultDWGDownloadedFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PELBEDEX", "DWG", "Drawings");

        #endregion

        #region Placing

        /// <summary>
        /// Hides the Drawing Finder pane while a family is being placed.
        /// </summary>
        public static bool IsHideDrawingFinder
        {
            get => bool.Parse(Read(nameof(IsHideDrawingFinder), bool.TrueString));
            set => Save(nameof(IsHideDrawingFinder), value.ToString());
        }

        /// <summary>
        /// Leaves the pane hidden after placing instead of showing it again.
        /// </summary>
        public static bool IsKeepHideDrawingFinderAfterPlacing
        {
            get => bool.Parse(Read(nameof(IsKeepHideDrawingFinderAfterPlacing), bool.TrueString));
            set => Save(nameof(IsKeepHideDrawingFinderAfterPlacing), value.ToString());
        }

        #endregion

        #region Brushes

        public static SolidColorBrush PanelBackGroundColorBrush => new SolidColorBrush(Color.FromRgb(0xDD, 0xE3, 0xEA));

        public static SolidColorBrush TransparentColorBrush => new SolidColorBrush(Colors.Transparent);

        public static SolidColorBrush TabNameBackGroundColorBrush => new SolidColorBrush(Color.FromRgb(0xF4, 0xF6, 0xF8));

        #endregion

        #region Private Methods

        private static string Read(string key, string defaultValue)
        {
            return FileUtility.ReadKeyValuePairsFromFile(SettingsFilePath).TryGetValue(key, out string value) ? value : defaultValue;
        }

        private static void Save(string key, string value)
        {
            FileUtility.SaveKeyValuePairToFile(SettingsFilePath, key, value);
        }

        private static string GetFolder(string key, string defaultFolder)
        {
            string folder = Read(key, defaultFolder);
            Directory.CreateDirectory(folder);
            return folder;
        }

        #endregion
    }
}
