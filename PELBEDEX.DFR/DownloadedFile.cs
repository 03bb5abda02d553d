using Serilog;
using System;
using System.IO;
using ThumbnailGetter.Services;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// A drawing in a downloaded folder, as the lists show it. The images are PNG bytes, which
    /// Image.Source binds to, so that no field holds a WPF type.
    /// </summary>
    public class DownloadedFile
    {
        public DownloadedFile(string filePath)
        {
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
            LastModifiedDate = File.GetLastWriteTime(filePath);
        }

        public string FilePath { get; }

        public string FileName { get; }

        public DateTime LastModifiedDate { get; }

        /// <summary>
        /// The small icon the icon view shows; set by GetIcon.
        /// </summary>
        public byte[] Icon { get; private set; }

        /// <summary>
        /// The preview the thumbnail view shows; set by GetThumbnail.
        /// </summary>
        public byte[] Thumbnail { get; private set; }

        /// <summary>
        /// Reads the file's icon from the Windows shell.
        /// </summary>
        public void GetIcon()
        {
            try
            {
                Icon = ShellImageReader.ReadIcon(FilePath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GetIcon");
            }
        }

        /// <summary>
        /// Reads the file's thumbnail from the Windows shell, its icon where it has none.
        /// </summary>
        public void GetThumbnail()
        {
            try
            {
                Thumbnail = ShellImageReader.ReadThumbnail(FilePath, 128);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GetThumbnail");
            }
        }
    }
}
