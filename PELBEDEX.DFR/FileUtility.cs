using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// File helpers: the add-in's resources, key/value files, the folder and file dialogs and the
    /// path a download is saved at.
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// The Resources folder beside the add-in assembly.
        /// </summary>
        public static string GetApplicationResourcesPath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources");
        }

        /// <summary>
        /// True while another process, such as a running download, holds the file open. A missing
        /// file is not locked.
        /// </summary>
        public static bool IsFileLocked(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            try
            {
                using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Lets the user pick a folder, starting at startFolder; null when cancelled.
        /// </summary>
        public static string BrowserForAFolder(string startFolder)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = startFolder })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        /// <summary>
        /// Lets the user pick an Excel workbook; null when cancelled.
        /// </summary>
        public static string BrowserForExcelFile()
        {
            using (var dialog = new OpenFileDialog { Filter = "Excel Files|*.xlsx" })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Writes "key=value" into the file, replacing the key's line or adding one; the file and
        /// its folder are created when missing.
        /// </summary>
        public static void SaveKeyValuePairToFile(string filePath, string key, string value)
        {
            List<string> lines = File.Exists(filePath) ? File.ReadAllLines(filePath).ToList() : new List<string>();
            int index = lines.FindIndex(line => line.StartsWith(key + "="));
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                lines.Add(key + "=" + value);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllLines(filePath, lines);
        }

        /// <summary>
        /// Reads the "key=value" lines of the file in their order; a value may hold "=" itself. A
        /// missing file gives no pairs.
        /// </summary>
        public static Dictionary<string, string> ReadKeyValuePairsFromFile(string filePath)
        {
            var pairs = new Dictionary<string, string>();
            if (!File.Exists(filePath))
            {
                return pairs;
            }

            foreach (string line in File.ReadAllLines(filePath))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    pairs[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }

            return pairs;
        }

        /// <summary>
        /// Where a downloaded file is saved: an .rfa in the RFA folder, anything else, such as a
        /// .dwg or .dxf, in the DWG folder.
        /// </summary>
        public static string GetDownloadedFilePath(string fileName)
        {
            string folder = Path.GetExtension(fileName).ToLower() == ".rfa" ? Settings.RFADownloadedFolder : Settings.DWGDownloadedFolder;
            return Path.Combine(folder, fileName);
        }
    }
}
