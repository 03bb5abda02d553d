/*
 * Builds real files in a TestFolder and checks the list DownloadedFolder keeps of them: first the
 * scan GetAllFiles does, then the changes it picks up while watching. Each test runs the same
 * steps: write files, create the folder object with "*.rfa" and the "_3d_" name filter, call
 * GetAllFiles, and for the watching tests change the disk and wait for the list to follow. Dispose
 * is then called before the asserts.
 */
using PELBEDEX.DFR.Model;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace PELBEDEX.DFR.Tests
{
    public class DownloadedFolderTests
    {
        private static string[] Listed(DownloadedFolder downloaded)
        {
            // ToArray copies the list before projecting it, and sorting the paths makes the
            // comparison independent of the order in which files were found or events arrived.
            return downloaded.DownloadedFiles.ToArray().Select(f => f.FilePath).OrderBy(p => p).ToArray();
        }

        /// <summary>
        /// Waits up to 15 seconds for the watcher's threads to bring the list to the expected state.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Returns when the condition holds or when 15 seconds have passed; it never fails by
            // itself, so a timeout shows up as the next Assert failing.
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void GetAllFiles_KeepsTheExtensionAndTheNameFilterInSubfoldersToo()
        {
            using (var folder = new TestFolder())
            {
                string drawings = Path.Combine(folder.Path, "Drawings");
                string door = folder.Write("Drawings/Door_3d_.rfa");
                string window = folder.Write("Drawings/Windows/Window_3d_.rfa");
                folder.Write("Drawings/Plan_2do_.rfa");
                folder.Write("Drawings/Door_3d_.dwg");

                // Example: of the four files, Plan_2do_.rfa lacks "_3d_" and Door_3d_.dwg does not
                // match "*.rfa", so only the door and the window in the nested Windows folder are
                // expected, giving FilesQty 2.
                var downloaded = new DownloadedFolder(drawings, "*.rfa") { FileContainFilter = "_3d_" };
                downloaded.GetAllFiles();
                downloaded.Dispose();

                Assert.Equal(new[] { door, window }.OrderBy(p => p), Listed(downloaded));
                Assert.Equal(2, downloaded.FilesQty);
            }
        }

        [Fact]
        public void Watching_AddsAWrittenFileAndRemovesADeletedOne()
        {
            using (var folder = new TestFolder())
            {
                string drawings = Path.Combine(folder.Path, "Drawings");
                string door = folder.Write("Drawings/Door_3d_.rfa");
                var downloaded = new DownloadedFolder(drawings, "*.rfa") { FileContainFilter = "_3d_" };
                downloaded.GetAllFiles();

                // Written after GetAllFiles, so only the watcher can add this file, and WaitUntil
                // gives its thread the time to do so.
                string window = folder.Write("Drawings/Window_3d_.rfa");
                WaitUntil(() => Listed(downloaded).Contains(window));
                Assert.Equal(new[] { door, window }.OrderBy(p => p), Listed(downloaded));

                File.Delete(door);
                WaitUntil(() => !Listed(downloaded).Contains(door));
                downloaded.Dispose();

                Assert.Equal(new[] { window }, Listed(downloaded));
                Assert.Equal(1, downloaded.FilesQty);
            }
        }

        [Fact]
        public void Watching_EmptiesTheListWhenTheFolderIsRemoved()
        {
            using (var folder = new TestFolder())
            {
                string drawings = Path.Combine(folder.Path, "Drawings");
                folder.Write("Drawings/Door_3d_.rfa");
                folder.Write("Drawings/Window_3d_.rfa");
                var downloaded = new DownloadedFolder(drawings, "*.rfa") { FileContainFilter = "_3d_" };
                downloaded.GetAllFiles();

                // Removes the watched folder itself, with both files, and expects the list to
                // empty and the count to fall to 0.
                Directory.Delete(drawings, true);
                WaitUntil(() => downloaded.DownloadedFiles.Count == 0);
                downloaded.Dispose();

                Assert.Empty(downloaded.DownloadedFiles);
                Assert.Equal(0, downloaded.FilesQty);
            }
        }
    }
}
