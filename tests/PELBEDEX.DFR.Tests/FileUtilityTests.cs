/*
 * Checks the key-value file that FileUtility writes and reads, the folder a download is routed to
 * by its extension, and how Settings.RevitLink depends on testing mode.
 */
using System.IO;
using Xunit;

namespace PELBEDEX.DFR.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these do not run alongside
    /// ImportLanguageFilterTests, which also touches shared settings and resources.
    /// </summary>
    [Collection("Settings")]
    public class FileUtilityTests
    {
        [Fact]
        public void SaveKeyValuePairToFile_CreatesTheFileAddsAndReplacesKeys()
        {
            using (var folder = new TestFolder())
            {
                // The DFR subfolder does not exist yet, so the first save has to create both the
                // folder and the file.
                string filePath = Path.Combine(folder.Path, "DFR", "Settings.ini");
                FileUtility.SaveKeyValuePairToFile(filePath, "TestingLink", "http://localhost/drawings?v=rfa");
                FileUtility.SaveKeyValuePairToFile(filePath, "IsTestingMode", "False");
                // Saving an existing key replaces its value: keys are expected in the order first
                // written, TestingLink then IsTestingMode, with "True" as the value.
                FileUtility.SaveKeyValuePairToFile(filePath, "IsTestingMode", "True");

                var pairs = FileUtility.ReadKeyValuePairsFromFile(filePath);

                Assert.Equal(new[] { "TestingLink", "IsTestingMode" }, pairs.Keys);
                Assert.Equal("http://localhost/drawings?v=rfa", pairs["TestingLink"]);
                Assert.Equal("True", pairs["IsTestingMode"]);
            }
        }

        [Fact]
        public void GetDownloadedFilePath_PutsRFAInTheRFAFolderAndDrawingsInTheDWGFolder()
        {
            // The upper-case ".RFA" is still expected in the RFA folder, and a ".dxf" drawing in
            // the DWG folder.
            Assert.Equal(Path.Combine(Settings.RFADownloadedFolder, "Door_3d_.RFA"), FileUtility.GetDownloadedFilePath("Door_3d_.RFA"));
            Assert.Equal(Path.Combine(Settings.DWGDownloadedFolder, "Plan.dxf"), FileUtility.GetDownloadedFilePath("Plan.dxf"));
        }

        [Fact]
        public void RevitLink_IsTheTestingLinkInTestingModeOnly()
        {
            // Both settings are process-wide, so they are saved here and put back in finally for
            // the tests that follow.
            bool wasTesting = Settings.IsTestingMode;
            string testingLink = Settings.TestingLink;
            try
            {
                Settings.TestingLink = "http://localhost/drawings";
                Settings.IsTestingMode = true;
                Assert.Equal("http://localhost/drawings", Settings.RevitLink);

                Settings.IsTestingMode = false;
                // Only checks that outside testing mode the link is not the testing link.
                Assert.NotEqual("http://localhost/drawings", Settings.RevitLink);
            }
            finally
            {
                Settings.IsTestingMode = wasTesting;
                Settings.TestingLink = testingLink;
            }
        }
    }
}
