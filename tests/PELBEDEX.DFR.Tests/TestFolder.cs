using System;
using System.IO;

namespace PELBEDEX.DFR.Tests
{
    /// <summary>
    /// A new folder under the temporary folder, removed afterwards.
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DFR-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        /// <summary>
        /// Writes a file of the given size, creating its folder.
        /// </summary>
        public string Write(string relativePath, int size = 2048)
        {
            string filePath = System.IO.Path.Combine(Path, relativePath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
            File.WriteAllBytes(filePath, new byte[size]);
            return filePath;
        }

        public void Dispose()
        {
            if (Directory.Exists(Path))
            {
                Directory.Delete(Path, true);
            }
        }
    }
}
