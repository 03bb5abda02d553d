/*
 * Checks language lookup: tables read from a folder are set on the static DFRApplication.thisApp,
 * and ConvertToSelectedLang is expected to give a language's table text for known text and the
 * given text otherwise, including for a language with no table. The shipped tables are expected to
 * key each entry by ConvertToKeyLang of its value.
 */
using System.IO;
using Xunit;

namespace PELBEDEX.DFR.Tests
{
    [Collection("Settings")]
    public class LanguageTests
    {
        [Fact]
        public void ConvertToSelectedLang_GivesTheTableTextElseTheGivenText()
        {
            using (var folder = new TestFolder())
            {
                File.WriteAllText(Path.Combine(folder.Path, ".01_EN"), "Sort|Sort\\$\r\nBy Name\r\n");
                File.WriteAllText(Path.Combine(folder.Path, ".02_FR_CA"), "Sort|Trier\\$\r\nByName|Par nom\\$\r\n");
                DFRApplication.thisApp = new DFRApplication { DictionaryLanguages = DFRApplication.ReadTables(folder.Path) };

                Assert.Equal("Trier", Utility.ConvertToSelectedLang("Sort", "FR_CA"));
                // The FR_CA entry is keyed "ByName", so this passes only if "By Name" is matched
                // through its key form.
                Assert.Equal("Par nom", Utility.ConvertToSelectedLang("By Name", "FR_CA"));
                Assert.Equal("By Name", Utility.ConvertToSelectedLang("By Name", "EN"));
                Assert.Equal("Sort", Utility.ConvertToSelectedLang("Sort", "DE"));
            }
        }

        [Fact]
        public void LoadTables_ReadsTheShippedTablesKeyedAsTheImportKeysThem()
        {
            var app = new DFRApplication();
            app.LoadTables();

            Assert.Equal("EN", app.CurrentLanguage);
            Assert.NotEmpty(app.DictionaryLanguages["EN"]);
            foreach (var line in app.DictionaryLanguages["EN"])
            {
                Assert.Equal(Utility.ConvertToKeyLang(line.Value), line.Key);
            }
            Assert.Empty(app.DictionaryLocations["US"]);
        }
    }
}
