/*
 * Builds Excel workbooks with EPPlus, runs the import view model's OK command on them and checks
 * what it writes under the add-in's Resources folder. The constructor copies Resources into a
 * TestFolder and takes a text snapshot of it; Dispose deletes Resources and copies the backup
 * back. Ok runs the command on the test thread while a second thread records and closes each
 * message box it shows. Success is checked by loading the rewritten tables through DFRApplication,
 * and failure by comparing Resources to the snapshot.
 */
using OfficeOpenXml;
using PELBEDEX.DFR.ViewModels;
using PELBEDEX.DFR.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PELBEDEX.DFR.Tests
{
    /// <summary>
    /// The import dialog's OK on workbooks written here. It rewrites the Resources folder beside
    /// the add-in, which each test puts back as it was.
    /// </summary>
    [Collection("Settings")]
    public sealed class ImportLanguageFilterTests : IDisposable
    {
        /// <summary>
        /// The real folder beside the add-in, not a copy: every test reads and rewrites it.
        /// </summary>
        private static readonly string Resources = FileUtility.GetApplicationResourcesPath();

        /// <summary>
        /// The codes named here, EN and US, are the ones in row "0" of the English and United
        /// States columns below.
        /// </summary>
        private static readonly string[][] Config =
        {
            new[] { "StandardLanguage", "EN" },
            new[] { "StandardLocation", "US" },
        };

        /// <summary>
        /// A header row of display names, a row "0" of codes, then one row per caption, each column
        /// holding one language's text.
        /// </summary>
        private static readonly string[][] Lang =
        {
            new[] { "Index", "English", "French" },
            new[] { "0", "EN", "FR" },
            new[] { "1", "Sort", "Trier" },
            new[] { "2", "By Name", "Par nom" },
        };

        private static readonly string[][] Url =
        {
            new[] { "Index", "United States", "Canada" },
            new[] { "0", "US", "CA" },
            new[] { "1", "Catalogue", "Catalogue CA" },
        };

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, view and
        /// snapshot.
        /// </summary>
        private readonly TestFolder _folder = new TestFolder();
        private readonly ImportLanguageFilterView _view = new ImportLanguageFilterView();
        private readonly string _shippedTables;
        private Exception _error;

        public ImportLanguageFilterTests()
        {
            CopyFolder(Resources, Path.Combine(_folder.Path, "Resources"));
            _shippedTables = Tables();
        }

        public void Dispose()
        {
            // Deleting first drops any file a test added, which copying the backup over Resources
            // alone would keep.
            Directory.Delete(Resources, true);
            CopyFolder(Path.Combine(_folder.Path, "Resources"), Resources);
            _folder.Dispose();
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Cuts off the source folder and its separator: for from "C:\R" and file
                // "C:\R\sub\a.txt" the target is to plus "sub\a.txt".
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// Every file under Resources with its content.
        /// </summary>
        private static string Tables()
        {
            // Sorting makes two snapshots comparable whatever order the files are listed in, and
            // the paths are included so an added or removed file changes the text.
            return string.Join("\n", Directory.GetFiles(Resources, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(f => f + "\n" + File.ReadAllText(f)));
        }

        private string Workbook(params (string Name, string[][] Rows)[] sheets)
        {
            // Each call overwrites the same file in the test folder.
            string filePath = Path.Combine(_folder.Path, "Tables.xlsx");
            using (var package = new ExcelPackage())
            {
                foreach (var sheet in sheets)
                {
                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(sheet.Name);
                    for (int r = 0; r < sheet.Rows.Length; r++)
                    {
                        for (int c = 0; c < sheet.Rows[r].Length; c++)
                        {
                            // EPPlus cells count from 1, so row r and column c go to cell (r + 1,
                            // c + 1); a null entry is set as the cell's value, as the tests with
                            // empty cells use.
                            worksheet.Cells[r + 1, c + 1].Value = sheet.Rows[r][c];
                        }
                    }
                }

                package.SaveAs(new FileInfo(filePath));
            }

            return filePath;
        }

        private static string[][] WithoutStandardColumn(string[][] rows)
        {
            // Drops column 1, which holds the EN and US codes that Config names as standard.
            return rows.Select(row => row.Where((cell, c) => c != 1).ToArray()).ToArray();
        }

        /// <summary>
        /// Runs OK on the workbook and gives the captions of the message boxes it showed, each
        /// closed by a second thread.
        /// </summary>
        private List<string> Ok(string workbookPath)
        {
            var viewModel = new ImportLanguageFilterViewModel(_view) { ImportLocation = workbookPath };
            var captions = new List<string>();
            // Read here, so that WinForms starts up on this thread and not on both at once.
            FormCollection boxes = Application.OpenForms;
            bool isDone = false;
            var closer = new Thread(() =>
            {
                while (!Volatile.Read(ref isDone))
                {
                    try
                    {
                        // Only forms with a handle are counted as shown; ToList copies them first
                        // because closing changes OpenForms, and Invoke runs Close on the box's
                        // own thread.
                        foreach (Form box in boxes.Cast<Form>().Where(f => f.IsHandleCreated).ToList())
                        {
                            captions.Add(box.Text);
                            box.Invoke(new Action(box.Close));
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // A box was opened or closed meanwhile: the next round sees it.
                    }
                    Thread.Sleep(50);
                }
            });
            closer.Start();
            // Record.Exception keeps any exception instead of failing here, so the closer thread
            // is still stopped and joined; the last test asserts it is null.
            _error = Record.Exception(() => viewModel.ICOk.Execute(null));
            Volatile.Write(ref isDone, true);
            // Join waits for the closer to finish before captions is returned.
            closer.Join();
            return captions;
        }

        [Fact]
        public void Ok_RewritesTheTablesTheNextStartLoads()
        {
            // The restart notice that follows a success is a WPF dialog, which does not load here.
            Assert.Equal(new[] { "Success" }, Ok(Workbook(("Config", Config), ("Lang", Lang), ("Url", Url))));

            // A new DFRApplication reads the rewritten tables the way the next start does.
            var app = new DFRApplication();
            app.LoadTables();
            Assert.Equal(new[] { "EN", "FR" }, app.DictionaryLanguages.Keys);
            // The key comes from the English text without its space: "By Name" becomes ByName,
            // whose French caption is "Par nom".
            Assert.Equal("Par nom", app.DictionaryLanguages["FR"]["ByName"]);
            // Languages.ini maps each code to the display name from the header row.
            Assert.Equal("French", FileUtility.ReadKeyValuePairsFromFile(Path.Combine(Resources, "Languages.ini"))["FR"]);
            Assert.Equal("Catalogue CA", app.DictionaryLocations["CA"]["Catalogue"]);
        }

        [Fact]
        public void Ok_DropsAColumnWithAnEmptyCellAndTrimsTheNames()
        {
            // Example: German has an empty cell in the last row and the fifth column has no
            // header, so both are dropped, and " FR " is trimmed; only EN and FR remain.
            string[][] lang =
            {
                new[] { "Index", "English", "French", "German", null },
                new[] { "0", "EN", " FR ", "DE", "IT" },
                new[] { "1", "Sort", "Trier", "Sortieren", "Ordina" },
                new[] { "2", "By Name", "Par nom", null, "Per nome" },
            };
            // Canada has an empty catalogue cell and MX has no header, so only " US ", trimmed to
            // US, is expected to remain.
            string[][] url =
            {
                new[] { "Index", "United States", "Canada", null },
                new[] { "0", " US ", "CA", "MX" },
                new[] { "1", "Catalogue", null, "Catalogo" },
            };

            Assert.Equal(new[] { "Success" }, Ok(Workbook(("Config", Config), ("Lang", lang), ("Url", url))));

            Assert.Equal(new[] { "EN", "FR" }, DFRApplication.ReadTables(Path.Combine(Resources, "Languages")).Keys);
            Assert.Equal(new[] { "US" }, DFRApplication.ReadTables(Path.Combine(Resources, "Locations")).Keys);
        }

        [Fact]
        public void Ok_WithoutAConfigSheetTakesTheStandardNamesFromTheConfigFile()
        {
            // Without a Config sheet the standard names come from the config file already in
            // Resources, and EN and FR are still expected.
            Assert.Equal(new[] { "Success" }, Ok(Workbook(("Lang", Lang), ("Url", Url))));

            Assert.Equal(new[] { "EN", "FR" }, DFRApplication.ReadTables(Path.Combine(Resources, "Languages")).Keys);
        }

        [Theory]
        [InlineData("Lang")]
        [InlineData("Url")]
        public void Ok_KeepsEveryTableWhenASheetLacksTheStandardColumn(string sheet)
        {
            // Only the named sheet lacks its standard column, yet a single "Error" box and an
            // unchanged Resources folder are expected, so the intact sheet's tables are not
            // written either.
            string workbook = Workbook(
                ("Config", Config),
                ("Lang", sheet == "Lang" ? WithoutStandardColumn(Lang) : Lang),
                ("Url", sheet == "Url" ? WithoutStandardColumn(Url) : Url));

            Assert.Equal(new[] { "Error" }, Ok(workbook));
            Assert.Equal(_shippedTables, Tables());
        }

        [Fact]
        public void Ok_ShowsAFailedImportAndLeavesTheDialogOpen()
        {
            // With no Url sheet, one box is expected, without an exception, with the view still
            // open and Resources unchanged.
            Assert.Single(Ok(Workbook(("Config", Config), ("Lang", Lang))));

            Assert.Null(_error);
            Assert.False(_view.IsClosed);
            Assert.Equal(_shippedTables, Tables());
        }
    }
}
