/*
 * Imports language and location tables from an Excel workbook, and exports the current tables to a
 * workbook with the same layout. COk opens the chosen .xlsx file. A "Config" sheet, or the .config
 * file when that sheet is absent, fills KeyValuePairsConfig. processForLanguage and
 * processForFilter then each run twice: first in checking mode, then in writing mode. The writing
 * pass rebuilds the Languages and Locations folders and their .ini index files under the
 * application resources path. CExportToExcel builds the "Lang", "Url" and "Config" sheets from the
 * application's loaded dictionaries and the .ini files, in the row layout the import reads.
 * Commands bound to the view drive each action, and the view closes after a successful import or
 * on cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using OfficeOpenXml;
using Serilog;
using System.Linq;
using MessageBox = System.Windows.Forms.MessageBox;

namespace PELBEDEX.DFR.ViewModels
{
    public class ImportLanguageFilterViewModel : BaseViewModel
    {
        /// <summary>
        /// The window this model drives; COk and CCancel close it.
        /// </summary>
        private Views.ImportLanguageFilterView _view;

        /// <summary>
        /// Filled by processForConfig, or read from the .config file when the workbook has no
        /// "Config" sheet; processForLanguage and processForFilter index it.
        /// </summary>
        private Dictionary<string, string> KeyValuePairsConfig;

       /// <summary>
       /// Key/value file that holds StandardLanguage and StandardLocation among its entries;
       /// processForConfig writes each Config-sheet row into it and then rereads it.
       /// </summary>
       private string _configPath = FileUtility.GetApplicationResourcesPath() + "/" + ".config";

        /// <summary>
        /// Setting this property directly skips OnPropertyChanged, so the view refreshes only
        /// through ImportLocation. The start value "c:\\" is a folder, so COk's File.Exists check
        /// fails until a file is picked.
        /// </summary>
        public string _importLocation { get; set; } = "c:\\";

        /// <summary>
        /// Each command only forwards to its handler, so the handlers act on this instance's state
        /// and view.
        /// </summary>
        public ImportLanguageFilterViewModel(Views.ImportLanguageFilterView view)
        {
            _view = view;
            ICBrowserImportLocation = new RelayCommand(() => { CBrowserImportLocation(); });
            ICExportToExcel = new RelayCommand(() => { CExportToExcel(); });
            ICOk = new RelayCommand(() => { COk(); });
            ICCancel = new RelayCommand(() => { CCancel(); });
        }



        public string ImportLocation
        {
            get { return _importLocation; }
            set
            {
                _importLocation = value;
                // Raises the change notice so a bound control shows the path that
                // CBrowserImportLocation picked.
                OnPropertyChanged("ImportLocation");
            }
        }

        public ICommand ICBrowserImportLocation { get; set; }

        public ICommand ICExportToExcel { get; set; }

        public ICommand ICOk { get; set; }

        public ICommand ICCancel { get; set; }


        /// <summary>
        /// True when Path.GetPathRoot finds a root: "D:\\x" gives "D:\\" and passes, while the
        /// relative "x\\y" gives an empty root and fails. Any exception from GetPathRoot also gives
        /// false.
        /// </summary>
        private bool IsRootFolderValid(string path)
        {
            try
            {
                return !string.IsNullOrEmpty(Path.GetPathRoot(path));
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Accepts only a path longer than nine characters that ends in "\\Drawings", compared
        /// case-sensitively. "D:\\Drawings" (11 characters) passes and "Drawings" fails. A null
        /// path throws on Length, which is logged and rejected.
        /// </summary>
        private bool IsUserInputValidPath(string path)
        {
            try
            {
                // Check Valid of input
                if (path.Length <= 9 || !(path.Substring(path.Length - 9, 9) == "\\Drawings"))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// Completes a drive letter or folder into a Drawings path. "D" becomes "D:", then "D:\\",
        /// then "D:\\Drawings", and "D:\\Data" becomes "D:\\Data\\Drawings". An empty input throws
        /// in Substring, is logged, and gives an empty string.
        /// </summary>
        private string CompleteDownloadedFolderPath(string input)
        {
            try
            {
                // Check if the input contains ":\" do not complete the path and  the path is not C:\
                if (!input.Contains(":\\") && !(input.Substring(input.Length - 1, 1) == ":"))
                {
                    input = input + ":";
                }

                // Check if the input path dose not contains ":\" then add "\" at the end of input path
                if (!(input.Substring(input.Length - 1, 1) == @"\"))
                {
                    input = input + @"\";
                }

                // Combine the path of Drawings and return back
                return Path.Combine(input, "Drawings");
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Each failure branch shows a message and returns, leaving the dialog open. Only the outer
        /// catch logs instead of showing a message.
        /// </summary>
        private void COk()
        {
            try
            {
                // File.Exists is false for a folder, so a folder path falls to the "select import
                // file" message.
                if (File.Exists(ImportLocation))
                {
                    string extension = Path.GetExtension(ImportLocation);
                    // The comparison is ordinal and case-sensitive, so ".XLSX" is rejected. The old
                    // ".xls" format is not read by ExcelPackage.
                    if (extension.CompareTo(".xlsx") == 0)
                    {
                        try
                        {
                            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(ImportLocation)))
                            {
                                // Config is handled first because both process methods index
                                // StandardLanguage and StandardLocation in KeyValuePairsConfig.
                                if (excelPackage.Workbook.Worksheets["Config"] != null)
                                {
                                    processForConfig(excelPackage.Workbook.Worksheets["Config"]);
                                }
                                else
                                {
                                    // If the file lacks either key, the indexer in
                                    // processForLanguage throws KeyNotFoundException, and the
                                    // inner catch shows that message.
                                    KeyValuePairsConfig = FileUtility.ReadKeyValuePairsFromFile(_configPath);
                                }

                                // Both sheets are checked before either rewrites its tables, so a
                                // rejected file keeps the current language and location tables. A
                                // missing "Lang" or "Url" sheet throws here (null Dimension) and is
                                // shown through the inner catch instead of this message.
                                if (!processForLanguage(excelPackage.Workbook.Worksheets["Lang"], true)
                                    || !processForFilter(excelPackage.Workbook.Worksheets["Url"], true))
                                {
                                    MessageBox.Show("Invalid file!", "Error");
                                    return;
                                }

                                // The write passes run one after the other, so a failure in the
                                // location pass leaves the new language tables in place.
                                if(!processForLanguage(excelPackage.Workbook.Worksheets["Lang"]))
                                {
                                    MessageBox.Show("Invalid file!", "Error");
                                    return;
                                }
                                if (!processForFilter(excelPackage.Workbook.Worksheets["Url"]))
                                {
                                    MessageBox.Show("Invalid file!", "Error");
                                    return;
                                }
                            }
                            // The package is disposed at the end of the using block before this
                            // message shows.
                            MessageBox.Show("Imported successfully!", "Success");

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please choose .xlsx file only.", "Error");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Please select import file!", "Error");
                    return;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return;
            }
            // Reached only when the import succeeded, because every other branch returns first.
            DFRApplication.thisApp.ShowChangeLanguage();
            _view.Close();
        }

        /// <summary>
        /// Column 1 holds the index and is skipped. Row 1 holds the header stored in Languages.ini
        /// and row 2 the language name; rows 3 and below hold the texts. A language with any empty
        /// text cell or an empty header is dropped entirely. An empty cell has a null Value, which is
        /// read as null and so reaches the empty-string branches. With isChecking, only the
        /// standard-language check runs and nothing is written.
        /// </summary>
        private bool processForLanguage(ExcelWorksheet xlWorksheet, bool isChecking = false)
        {
            // Dimension is null for an empty sheet as well as a missing one, so both throw here.
            int rowCount = xlWorksheet.Dimension.End.Row;
            int colCount = xlWorksheet.Dimension.End.Column;
            // sortDictionary maps each trimmed header to its language name and sorts by header;
            // that order fixes the numbered file names. RowDictionary maps each name to its texts
            // in row order.
            SortedDictionary<string, string> sortDictionary = new SortedDictionary<string, string>();
            Dictionary<string, List<string>> RowDictionary = new Dictionary<string, List<string>>();
            // Rows run in the outer loop, so row 2 registers every language before any text is
            // collected. Each later row then adds one entry per kept language, keeping index i
            // aligned across languages.
            for (int r = 1; r <= rowCount; r++)
                for (int c = 2; c <= colCount; c++)
                {
                    if (xlWorksheet.Cells[r, c] != null)
                    {
                        string text = xlWorksheet.Cells[r, c].Value?.ToString();
                        string header = xlWorksheet.Cells[1, c].Value?.ToString();
                        string NameLanguageFromExcel = xlWorksheet.Cells[2, c].Value?.ToString().Trim();
                        if (!string.IsNullOrEmpty(NameLanguageFromExcel) && !string.IsNullOrEmpty(header))
                        {
                            if (r == 2)
                            {
                                // Add throws ArgumentException on a repeated language name or
                                // trimmed header, and COk's inner catch shows it.
                                RowDictionary.Add(NameLanguageFromExcel, new List<string>());
                                sortDictionary.Add(header.Trim(), NameLanguageFromExcel.Trim());
                            }
                            if (r > 2)
                            {
                                if (!string.IsNullOrEmpty(text))
                                {
                                    if (RowDictionary.ContainsKey(NameLanguageFromExcel))
                                    {
                                        RowDictionary[NameLanguageFromExcel].Add(text);
                                    }
                                }
                                else
                                {
                                    // The first empty text removes the language. Later rows fail
                                    // ContainsKey, so the language never comes back, and a second
                                    // Remove does nothing.
                                    RowDictionary.Remove(NameLanguageFromExcel);
                                    sortDictionary.Remove(header.Trim());
                                }
                            }
                        }
                    }
                }
            
            var id = 0;
            // Every output line takes its key from the standard language's text at the same row,
            // so that language must have survived the empty-cell pruning.
            var standardLanguage = KeyValuePairsConfig["StandardLanguage"];
            if (!RowDictionary.ContainsKey(standardLanguage))
            {
                return false;
            }
            // Returns before any folder or file is touched, which is what makes the first pass in
            // COk harmless.
            if (isChecking)
            {
                return true;
            }

            // The old Languages folder is replaced only once the standard-language check has
            // passed, so a rejected file keeps the current tables.
            string destinationFolder = FileUtility.GetApplicationResourcesPath() + "/Languages";
            if (Directory.Exists(destinationFolder))
            {
                Directory.Delete(destinationFolder, true);
            }
            Directory.CreateDirectory(destinationFolder);

            string destinationFile = FileUtility.GetApplicationResourcesPath() + "/Languages.ini";
            if (File.Exists(destinationFile))
            {
                File.Delete(destinationFile);
            }

            // Ids start at 1 in header order, so the first header gets file ".01_<name>" and the
            // twelfth ".12_<name>".
            foreach (var kvp in sortDictionary)
            { 
                string name = kvp.Value;
                id += 1;
                // A name that would resolve outside the folder gives null and false; by then the
                // folder and Languages.ini are already cleared.
                string languageFile = GetFileInsideFolder(destinationFolder, "." + id.ToString("D2") + "_" + name);
                if (languageFile == null)
                {
                    return false;
                }
                // Languages.ini stores the name as key and the header as value, the reverse of
                // sortDictionary; CExportToExcel reads it back in that form.
                FileUtility.SaveKeyValuePairToFile(FileUtility.GetApplicationResourcesPath() + "/Languages.ini", kvp.Value.Trim(), kvp.Key.Trim());
                using (StreamWriter sw = new StreamWriter(languageFile, true))
                {
                    // Every kept language has exactly one text for each row from 3 to the last, so
                    // index i lines up with the standard language's list.
                    for (int i = 0; i < RowDictionary[name].Count; i++)
                    {
                       
                        // Writes lines such as "key|text\$": the standard text converted by
                        // ConvertToKeyLang, a bar, this language's text, then a backslash and
                        // dollar sign. Append mode writes into a new file because the folder was
                        // just recreated.
                        sw.WriteLine(string.Format("{0}|{1}\\$", 
                            Utility.ConvertToKeyLang(RowDictionary[standardLanguage][i]), 
                            RowDictionary[name][i]
                            ));
                    }
                }
                

            }
            return true;
        }


        /// <summary>
        /// Copies column 1 as key and column 2 as value for each row into .config. An empty cell
        /// gives a null Value and a NullReferenceException, which leaves the loop and reaches COk's
        /// message because only FileNotFoundException is caught here.
        /// </summary>
        private void processForConfig(ExcelWorksheet xlWorksheet)
        {
            int rowCount = xlWorksheet.Dimension.End.Row;
            for (int r = 1; r <= rowCount; r++)
            {
                try
                {
                    string key = xlWorksheet.Cells[r, 1].Value.ToString();
                    string value = xlWorksheet.Cells[r, 2].Value.ToString();
                    FileUtility.SaveKeyValuePairToFile(_configPath, key, value);
                }
                catch (FileNotFoundException)
                {

                }

            }

            // KeyValuePairsConfig is reread from the file after saving, so the process methods see
            // what was written.
            KeyValuePairsConfig = FileUtility.ReadKeyValuePairsFromFile(_configPath);
        }

        /// <summary>
        /// Works like processForLanguage on the "Url" sheet: same header and name rows, same
        /// dropping of columns with an empty cell, and the same checking mode. It checks against
        /// StandardLocation and writes the Locations folder and Locations.ini.
        /// </summary>
        private bool processForFilter(ExcelWorksheet xlWorksheet, bool isChecking = false)
        {
            int rowCount = xlWorksheet.Dimension.End.Row;
            int colCount = xlWorksheet.Dimension.End.Column;
            SortedDictionary<string, string> sortDictionary = new SortedDictionary<string, string>();
            Dictionary<string, List<string>> RowDictionary = new Dictionary<string, List<string>>();
            // Starting at row 2 loses nothing, because row 1 is read only as the header of each
            // column.
            for (int r = 2; r <= rowCount; r++)
                for (int c = 2; c <= colCount; c++)
                {
                    if (xlWorksheet.Cells[r, c] != null)
                    {
                        string filter = xlWorksheet.Cells[r, c].Value?.ToString();
                        string header = xlWorksheet.Cells[1, c].Value?.ToString();
                        string NameLanguageFromExcel = xlWorksheet.Cells[2, c].Value?.ToString().Trim();
                        if (!string.IsNullOrEmpty(NameLanguageFromExcel) && !string.IsNullOrEmpty(header))
                        {
                            if (r == 2)
                            {
                                RowDictionary.Add(NameLanguageFromExcel, new List<string>());
                                sortDictionary.Add(header.Trim(), NameLanguageFromExcel.Trim());
                            }
                            if (r > 2)
                            {
                                if (!string.IsNullOrEmpty(filter))
                                {
                                    if (RowDictionary.ContainsKey(NameLanguageFromExcel))
                                    {
                                        RowDictionary[NameLanguageFromExcel].Add(filter);
                                    }
                                }
                                else
                                {
                                    RowDictionary.Remove(NameLanguageFromExcel);
                                    sortDictionary.Remove(header.Trim());
                                }
                            }
                        }
                    }
                }
            var id = 0;
            // Every output key comes from this location's entries, so a dropped standard location
            // rejects the sheet.
            var standardLocation = KeyValuePairsConfig["StandardLocation"];
            if (!RowDictionary.ContainsKey(standardLocation))
            {
                return false;
            }
            if (isChecking)
            {
                return true;
            }

            // Replaced only after the standard-location check, as with Languages.
            string destinationFolder = FileUtility.GetApplicationResourcesPath() + "/Locations";
            if (Directory.Exists(destinationFolder))
            {
                Directory.Delete(destinationFolder, true);
            }
            Directory.CreateDirectory(destinationFolder);

            string destinationFile = FileUtility.GetApplicationResourcesPath() + "/Locations.ini";
            if (File.Exists(destinationFile))
            {
                File.Delete(destinationFile);
            }
            foreach (var kvp in sortDictionary)
            {
                string name = kvp.Value;
                id += 1;
                string locationFile = GetFileInsideFolder(destinationFolder, "." + id.ToString("D2") + "_" + name);
                if (locationFile == null)
                {
                    return false;
                }
                FileUtility.SaveKeyValuePairToFile(FileUtility.GetApplicationResourcesPath() + "/Locations.ini", kvp.Value.Trim(), kvp.Key.Trim());
                using (StreamWriter sw = new StreamWriter(locationFile, true))
                {
                   for (int i = 0; i < RowDictionary[name].Count; i++)
                    {
                        // Keys pass through RemoveSpecialCharacters here, where the language lines
                        // use ConvertToKeyLang.
                        sw.WriteLine(string.Format("{0}|{1}\\$",
                            Utility.RemoveSpecialCharacters(RowDictionary[standardLocation][i]),
                            RowDictionary[name][i]
                            ));
                    }
                }

            }

            return true;
        }



        /// <summary>
        /// Returns the resolved path only if it lies inside folder. basePath ends in a separator,
        /// so a sibling such as "Languages2" does not match "Languages", and case is ignored. For
        /// example, ".01_a/../../x" resolves above the folder and gives null.
        /// </summary>
        private static string GetFileInsideFolder(string folder, string fileName)
        {
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(folder + "/" + fileName);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// Closes without writing any files.
        /// </summary>
        private void CCancel()
        {
            _view.Close();
        }

        /// <summary>
        /// A null result from the browser keeps the current path.
        /// </summary>
        private void CBrowserImportLocation()
        {
            try
            {
                string path = FileUtility.BrowserForExcelFile();
                if(path != null) 
                {
                    ImportLocation = path;
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds all three sheets in memory, then saves only if the save dialog returns a file
        /// name.
        /// </summary>
        private static void CExportToExcel()
        {
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                // Add languages worksheet
                var worksheetLang = excelPackage.Workbook.Worksheets.Add("Lang");

                // Add url worksheet 
                var worksheetUrl = excelPackage.Workbook.Worksheets.Add("Url");

                var worksheetConfig = excelPackage.Workbook.Worksheets.Add("Config");

                Dictionary<string, Dictionary<string, string>> tempDictionaryLanguages = DFRApplication.thisApp.DictionaryLanguages;
                string DestinationFilePathLanguage = FileUtility.GetApplicationResourcesPath() + "/Languages.ini";
                string DestinationFilePathLocation = FileUtility.GetApplicationResourcesPath() + "/Locations.ini";

                // Falls back to the Constants tables when the .ini files do not exist yet.
                Dictionary<string, string> locations = File.Exists(DestinationFilePathLocation) ? FileUtility.ReadKeyValuePairsFromFile(DestinationFilePathLocation):  Constants.Locations;
                Dictionary<string, string> languages = File.Exists(DestinationFilePathLanguage) ? FileUtility.ReadKeyValuePairsFromFile(DestinationFilePathLanguage) : Constants.Languages;
                // One row per "EN" text plus the two header rows; without an "EN" entry the
                // indexer throws.
                int numberRow = tempDictionaryLanguages["EN"].Count + 2;
                int numberColumn = languages.Count + 1;
                string key = "";
                // Column j maps to the (j-2)th language key. Row 1 holds "Index" and the headers,
                // row 2 holds "0" and the names, and each later row holds its number and the
                // (i-3)th text. For example, 2 languages and 5 EN texts fill 7 rows by 3 columns.
                for (int i = 1; i <= numberRow; i++)
                {
                    for (int j = 1; j <= numberColumn; j++)
                    {
                        if(j>= 2) {  
                            key = languages.Keys.ToList()[j-2];
                        }
                        if (i == 1)
                        {
                            if(j == 1)
                            {
                                worksheetLang.Cells[i, j].Value = "Index";
                            }
                            else
                            {
                                worksheetLang.Cells[i, j].Value = languages[key];

                            }
                           
                            continue;
                        }
                        if (i == 2)
                        {
                            if (j == 1)
                            {
                                worksheetLang.Cells[i, j].Value = "0";
                            }
                            else
                            {
                                worksheetLang.Cells[i, j].Value = key;
                            }

                            continue;
                        }
                        if (i > 2 && j > 1)
                        {
                            // A language with no loaded texts leaves its text cells empty, and
                            // processForLanguage drops such a column on import.
                            if (tempDictionaryLanguages.ContainsKey(key))
                            {
                                List<string> values = new List<string>(tempDictionaryLanguages[key].Values);
                                // Texts are taken in dictionary enumeration order; a language with
                                // fewer texts than EN throws ArgumentOutOfRangeException here.
                                worksheetLang.Cells[i, j].Value = values[i - 3];
                            }
                        }
                        else
                        {
                            if (j == 1)
                            {
                                // Numbers the text rows from 1; the import skips column 1.
                                worksheetLang.Cells[i, j].Value = (i-2);
                            }
                        }
                    }
                }

                Dictionary<string, Dictionary<string, string>> tempDictionaryLocations = DFRApplication.thisApp.DictionaryLocations;
                // The location table is sized from the "US" entries in the same way as the
                // language table.
                int numberRowFilter = tempDictionaryLocations["US"].Count + 2;
                int numberColumnFilter = locations.Count + 1;
                string keyLocation = "";
                for (int i = 1; i <= numberRowFilter; i++)
                {
                    for (int j = 1; j <= numberColumnFilter; j++)
                    {
                        if (j >= 2)
                        {
                            keyLocation = locations.Keys.ToList()[j - 2];
                        }
                        if (i == 1)
                        {
                            if (j == 1)
                            {
                                worksheetUrl.Cells[i, j].Value = "Index";
                            }
                            else
                            {
                                worksheetUrl.Cells[i, j].Value = locations[keyLocation];

                            }

                            continue;
                        }
                        if (i == 2)
                        {
                            if (j == 1)
                            {
                                worksheetUrl.Cells[i, j].Value = "0";
                            }
                            else
                            {
                                worksheetUrl.Cells[i, j].Value = keyLocation;
                            }

                            continue;
                        }
                        if (i > 2 && j > 1)
                        {
                            if (tempDictionaryLocations.ContainsKey(keyLocation))
                            {
                                List<string> values = new List<string>(tempDictionaryLocations[keyLocation].Values);
                                worksheetUrl.Cells[i, j].Value = values[i - 3];
                            }
                        }
                        else
                        {
                            if (j == 1)
                            {
                                worksheetUrl.Cells[i, j].Value = (i - 2);
                            }
                        }
                    }
                }

                // Each .config entry becomes one key/value row, which processForConfig writes back
                // on import.
                Dictionary<string, string> configDictionary = FileUtility.ReadKeyValuePairsFromFile(FileUtility.GetApplicationResourcesPath() + "/.config");

                int row = 1; 
                foreach (var kvp in configDictionary)
                {
                    worksheetConfig.Cells[row, 1].Value = kvp.Key;
                    worksheetConfig.Cells[row, 2].Value = kvp.Value;
                    row++;
                }

                // Save dialog 
                var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "Excel Files|*.xlsx";
                saveFileDialog.Title = "Save Excel File";
                saveFileDialog.ShowDialog();


                // FileName stays empty when the dialog is cancelled, so nothing is saved; the
                // ShowDialog result itself is not checked.
                if (saveFileDialog.FileName != "")
                {
                    excelPackage.SaveAs(new FileInfo(saveFileDialog.FileName));

                    MessageBox.Show("Exported to Excel successfully!", "Success");

                }

            }

        }


    }
}
