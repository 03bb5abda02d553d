// Working replacement for the FileWatcherEx package, which is not served here. It holds only the
// members that DownloadedFolder calls and hands the watching on to System.IO.FileSystemWatcher.
using System;
using System.IO;

namespace FileWatcherEx
{
    /// <summary>
    /// A file system change: the path it concerns and, for a rename, the path before it.
    /// </summary>
    public class FileChangedEvent
    {
        public string FullPath { get; set; }

        public string OldFullPath { get; set; }
    }

    /// <summary>
    /// Watches a folder and its subfolders for files matching Filter once Start is called.
    /// </summary>
    public class FileWatcherEx : IDisposable
    {
        private readonly string _folderPath;
        private FileSystemWatcher _watcher;

        public event EventHandler<FileChangedEvent> OnCreated;
        public event EventHandler<FileChangedEvent> OnDeleted;
        public event EventHandler<FileChangedEvent> OnChanged;
        public event EventHandler<FileChangedEvent> OnRenamed;
        public event EventHandler<ErrorEventArgs> OnError;

        /// <summary>
        /// Only keeps the folder; nothing is watched before Start.
        /// </summary>
        public FileWatcherEx(string folderPath)
        {
            _folderPath = folderPath;
        }

        /// <summary>
        /// Glob of the file names to report, such as "*.rfa".
        /// </summary>
        public string Filter { get; set; } = "*.*";

        public void Start()
        {
            _watcher = new FileSystemWatcher(_folderPath, Filter)
            {
                IncludeSubdirectories = true,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size
            };
            _watcher.Created += (sender, e) => OnCreated?.Invoke(this, new FileChangedEvent { FullPath = e.FullPath });
            _watcher.Deleted += (sender, e) => OnDeleted?.Invoke(this, new FileChangedEvent { FullPath = e.FullPath });
            _watcher.Changed += (sender, e) => OnChanged?.Invoke(this, new FileChangedEvent { FullPath = e.FullPath });
            _watcher.Renamed += (sender, e) => OnRenamed?.Invoke(this, new FileChangedEvent { FullPath = e.FullPath, OldFullPath = e.OldFullPath });
            _watcher.Error += (sender, e) => OnError?.Invoke(this, e);
            _watcher.EnableRaisingEvents = true;
        }

        public void Dispose()
        {
            _watcher?.Dispose();
        }
    }
}
