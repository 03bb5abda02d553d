using FileWatcherEx;
using Serilog;
using PELBEDEX.DFR.ChangeNames;
using PELBEDEX.DFR.ViewModels;
using PELBEDEX.DFR.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace PELBEDEX.DFR.Model
{
    /// <summary>
    /// Define monitering downloaded drawing folder
    /// </summary>
    public class DownloadedFolder

    {
        #region Private properties

        private string _folderPath;
        private string _fileExtension;
        private int _filesQty;
        private readonly FileWatcherEx.FileWatcherEx Fw = new FileWatcherEx.FileWatcherEx("");
        /// <summary>
        /// To monitor if the rebrowser naming folder change
        /// </summary>
        private FileSystemWatcher drawingFolder = new FileSystemWatcher();
        #endregion

        /// <summary>
        /// To save all the files extension is "*fileExtension". Client should update all the downloaded files by monitering addition and deletion
        /// </summary>
        public int FilesQty { get => _filesQty; set => _filesQty = value; }

        /// <summary>
        /// Constructor method to instantiate
        /// </summary>
        /// <param name="folderPath">Folder to monitor</param>
        /// <param name="fileExt">File extension to monitor</param>
        public DownloadedFolder(string folderPath, string fileExt)
        {
            _folderPath = folderPath;
            _fileExtension = fileExt;
            Fw = new FileWatcherEx.FileWatcherEx(folderPath);
            Fw.Filter = _fileExtension;
            Fw.OnRenamed += _fw_OnRenamed;
            Fw.OnCreated += _fw_OnCreated;
            Fw.OnDeleted += _fw_OnDeleted;
            Fw.OnChanged += _fw_OnChanged;
            Fw.OnError += _fw_OnError;
            Fw.Start();

            // Directory deletion is raised on the parent folder, so a second watcher on the parent
            // is needed to notice the watched folder itself being removed.
            drawingFolder = new FileSystemWatcher(Directory.GetParent(_folderPath).FullName);
            drawingFolder.NotifyFilter = NotifyFilters.DirectoryName;
            drawingFolder.Deleted += (o, e) =>
            {
               
                // Exact string match: a trailing separator or different casing in _folderPath
                // means the removal is never detected.
                if (e.FullPath == _folderPath)
                {
                    FolderDeleted(_folderPath);
                }
            };

            drawingFolder.EnableRaisingEvents = true;
        }

        private void FolderDeleted(string folderPath)
        {
            try
            {
                // Contains matches any directory path that includes the removed folder's path, so
                // files in subfolders are removed as well.
                foreach (var f in DownloadedFiles.Where(f => Path.GetDirectoryName(f.FilePath).Contains(folderPath)).ToList())
                {
                    DownloadedFiles.Remove(f);
                    FilesQty = DownloadedFiles.Count();
                    // Each removed file is passed to the window one at a time, so the window sees
                    // as many removal updates as there were files.
                    FileUpdate(f, true);
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex.Message, ex);
            }
            
        }

        /// <summary>
        /// Stop monitering files
        /// </summary>
        public void UnWatchCreatedFile()
        {
            try
            {
                // Removing a handler that is not attached does nothing, so calling this twice is
                // harmless; WatchCreatedFile called twice would attach the handler twice.
                Fw.OnCreated -= _fw_OnCreated;
            }
            catch (Exception ex)
            {

                Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Start monitering files
        /// </summary>
        public void WatchCreatedFile()
        {
            try
            {
                Fw.OnCreated += _fw_OnCreated;
            }
            catch (Exception ex)
            {

                Log.Error(ex.Message, ex);
            }
        }

        private void _fw_OnError(object sender, ErrorEventArgs e)
        {
            Log.Information("_fw_OnError not implement yet");
        }

        private void _fw_OnChanged(object sender, FileChangedEvent e)
        {
            Log.Information("_fw_OnChanged not implement yet");
        }

        private void _fw_OnDeleted(object sender, FileChangedEvent e)
        {
            
            try
            {
                // The filter is a glob such as "*.rfa", so dropping its first character leaves
                // ".rfa" to compare with Path.GetExtension; the comparison ignores case, as the
                // listing does, so "X.RFA" is handled too.
                if (string.Compare(Path.GetExtension(e.FullPath), _fileExtension.Substring(1), true) != 0)
                {
                    return;
                }
                //Search the first matched file from the list
                var file = DownloadedFiles.FirstOrDefault(f => f.FilePath == e.FullPath);

                //Remove file from collection
                if (file != null)
                {
                    DownloadedFiles.Remove(file);
                    FilesQty = DownloadedFiles.Count();
                    //Update content on default browser
                    FileUpdate(file, true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        private void _fw_OnCreated(object sender, FileChangedEvent e)
        {
            try
            {
                if (string.Compare(Path.GetExtension(e.FullPath), _fileExtension.Substring(1), true) != 0)
                {
                    return;
                }

                // Waits up to about four seconds for a download to finish: five checks with a
                // one-second sleep after each of the first four, then the file is skipped if it is
                // still locked or under 1024 bytes.
                for (int i = 0; i < 5; i++)
                {
                    // A file under 1 KB is treated as not yet written, so a file that really is
                    // that small is never added by this handler.
                    if (FileUtility.IsFileLocked(e.FullPath) || new FileInfo(e.FullPath).Length < 1024)
                    {
                        //Give up if the file is still not ready
                        if (i == 4)
                        {
                            return;
                        }
                        //Delay if the file is downloading
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        break;
                    }
                }

                //Create Downloaded file objet
                DownloadedFile file = new DownloadedFile(e.FullPath);

                // FileContainFilter is compared with the lowercased name, so it must itself be
                // lowercase to match; a null filter makes Contains throw, and the error is only
                // logged.
                if (file != null 
                    && file.FileName.ToLower().Contains(FileContainFilter)
                    && !DownloadedFiles.Any(f => f.FilePath == e.FullPath))
                {
                    DownloadedFiles.Add(file);
                    FilesQty = DownloadedFiles.Count();
                    //Update Content
                    FileUpdate(file);
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// A renamed file is handled as a removal of the old path followed by an add of the new
        /// one, so the window gets two updates for one rename.
        /// </summary>
        private void _fw_OnRenamed(object sender, FileChangedEvent e)
        {
            try
            {
                //When user download a drawing that already exist in folder it will replace the older one
                if (string.IsNullOrEmpty(e.FullPath) || string.IsNullOrEmpty(e.OldFullPath) )
                {
                    return;
                }
                // Both old and new names must carry the watched extension; renaming to or from
                // another extension is ignored rather than treated as an add or a delete.
                if (string.Compare(Path.GetExtension(e.FullPath), _fileExtension.Substring(1), true) != 0
                    || string.Compare(Path.GetExtension(e.OldFullPath), _fileExtension.Substring(1), true) != 0)
                {
                    return;
                }
                var file = DownloadedFiles.FirstOrDefault(f => f.FilePath == e.OldFullPath);
                if (file != null) //remove the old file in collection
                {
                    DownloadedFiles.Remove(file);
                    FilesQty = DownloadedFiles.Count();
                    FileUpdate(file, true);
                }

                //Create Downloaded file objet
                DownloadedFile renamedFile = new DownloadedFile(e.FullPath);
                // Unlike the create handler, this loop applies no size check, and after five
                // locked checks it still goes on to add the file.
                for (int i = 0; i < 5; i++)
                {
                    if (FileUtility.IsFileLocked(e.FullPath))
                    {
                        //Delay if the file is downloading
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        break;
                    }
                }

                if (renamedFile != null 
                    && !DownloadedFiles.Any(f => f.FilePath == e.FullPath)
                    && renamedFile.FileName.ToLower().Contains(FileContainFilter))
                {
                    DownloadedFiles.Add(renamedFile);
                    FilesQty = DownloadedFiles.Count();
                    //Update Content
                    FileUpdate(renamedFile);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Files found in the monitored folder
        /// </summary>
        public List<DownloadedFile> DownloadedFiles { get; set; }

        /// <summary>
        /// Get file containing keyword
        /// </summary>
        public string FileContainFilter { get; set; }

        #region Public Methods

        /// <summary>
        /// Get all files in input folder to the collection
        /// </summary>
        public void GetAllFiles()
        {
            // Also sets the baseline list that the event handlers edit; it must run before any
            // event arrives, since the handlers read DownloadedFiles and would throw on null.
            var fileList = Directory.GetFiles(_folderPath, _fileExtension, SearchOption.AllDirectories)
                .Where(p => p.ToLower().Contains(FileContainFilter)).ToList();

            DownloadedFiles = new List<DownloadedFile>(fileList.Select(f => new DownloadedFile(f)));

            FilesQty = fileList.Count;
        }
        #endregion


        #region Private Methods
        private void FileUpdate(DownloadedFile file, bool isRemove = false)
        {
            try
            {
                if (DrawingFinderPage.Main != null)
                {
                    // Watcher events arrive on background threads, so the view model is updated
                    // through the window's dispatcher; Invoke blocks the watcher thread until the
                    // UI has handled the change.
                    DrawingFinderPage.Main.Dispatcher.Invoke(delegate ()
                    {
                        DrawingFinderVM vm = (DrawingFinderVM)DrawingFinderPage.Main.DataContext;
                        vm?.UpdateDownloadedFolder(file, FileContainFilter,isRemove);
                    });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }
        #endregion

        public void Dispose()
        {
            try
            {
                // Both watchers must be disposed, or they keep raising events into this object
                // after the window closes.
                Fw.Dispose();
                drawingFolder.Dispose();
            }
            catch (Exception ex)
            {

                Log.Error(ex.Message, ex);
            }
        }
    }
}
