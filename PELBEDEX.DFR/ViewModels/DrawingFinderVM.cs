/*
 * Drives a WPF panel hosted in Revit that pairs two WebView2 browsers with three lists of
 * downloaded files (3D RFA, 2D RFA, DWG), and hands files to Revit through an external event. A
 * browser download opens a progress window. When it completes, the file is appended to the
 * matching DownloadedFolder and list, then passed to LoadFileToRevit, which MakeRequest turns into
 * a RequestHandler request followed by ExEvent.Raise. For each category, a Show method makes it
 * the visible one, sets _activeListBox and builds its folder. LoadItemsIntoListView then fills the
 * list a screenful plus a row at a time, using the grid that UpdateOfItemsDisplayOnScreen
 * measures. Mouse handlers on the page run selection, the right-click menu and drag-out, where
 * releasing a drag outside the page loads the file.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using PELBEDEX.DFR.WebView2Handler;
using PELBEDEX.DFR.Model;
using PELBEDEX.DFR.Views;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PELBEDEX.DFR.ViewModels
{
    /// <summary>
    /// State is shared across all the handlers. _activeListBox, maxItemColumn and maxItemRow decide
    /// which list the loading methods work on and how many cells they fill. The three folder
    /// visibility properties decide which category sort, view and refresh act on.
    /// </summary>
    public class DrawingFinderVM : BaseViewModel
    {
        #region UI properties
        /// <summary>
        /// Cell sizes used as the grid step: icon mode is 168 by 28 and thumbnail mode is 144 by
        /// 158. A list 600 pixels wide therefore fits floor(600/168)=3 icon columns or
        /// floor(600/144)=4 thumbnail columns.
        /// </summary>
        private int iconItemWidth = 168;
        private int iconItemHeight = 28;
        private int thumbnailItemWidth = 144;
        private int thumbnailItemHeight = 158;
        private DrawingFinderPage _mainPage;
        private ProcessView _processView;
        /// <summary>
        /// Set by MakeRequest only when it swapped the live browsers for a snapshot.
        /// OnWebView2RevitBrowserSwitchEnd restores the browsers only while this is true, and
        /// clears it.
        /// </summary>
        private bool IsWebView2RevitBrowserSwitchCallEnd { get; set; }
        /// <summary>
        /// Shows the text Testing Mode when Settings.IsTestingMode is on, and an empty label
        /// otherwise.
        /// </summary>
        public string BrowserMode { get; set; } = Settings.IsTestingMode ? "Testing Mode" : "";
        public string _activeBrowserName = string.Empty;
        /// <summary>
        /// Raises a change on each set. Both browser IsVisibleChanged handlers write it with an RFA
        /// or DWG label.
        /// </summary>
        public string ActiveBrowserName
        {
            get
            {
                return _activeBrowserName;
            }
            set
            {
                _activeBrowserName = value;
                OnPropertyChanged("ActiveBrowserName");
            }
        }
        /// <summary>
        /// Rebuilt on every read from the application resources path, so it follows whatever
        /// FileUtility returns at that moment.
        /// </summary>
        public string RefreshImageSource { get { return FileUtility.GetApplicationResourcesPath() + "/Icons/refresh.png"; } }
        /// <summary>
        /// Set to the translated word Refresh in the constructor. It raises no change notification,
        /// so a value set later is not pushed to the view.
        /// </summary>
        public string RefreshToolTip { get; set; }
        private Visibility _thumbnailVisibility;
        /// <summary>
        /// Visible selects thumbnail cells and any other value selects icon cells;
        /// UpdateOfItemsDisplayOnScreen reads it to pick the cell size. The field starts at the
        /// default Visibility value, which is Visible.
        /// </summary>
        public Visibility ThumbnailVisibility
        {
            get
            {
                return _thumbnailVisibility;
            }
            set
            {
                _thumbnailVisibility = value;
                OnPropertyChanged("ThumbnailVisibility");
            }
        }
        /// <summary>
        /// Starts Collapsed while ThumbnailVisibility starts Visible, so the first layout uses
        /// thumbnail cells.
        /// </summary>
        private Visibility _iconVisibility = Visibility.Collapsed;
        public Visibility IconVisibility
        {
            get
            {
                return _iconVisibility;
            }
            set
            {
                _iconVisibility = value;
                OnPropertyChanged("IconVisibility");
            }
        }
        /// <summary>
        /// This and the next two visibilities drive the three context menu entries.
        /// ChangeRightClickContextMenuVisibility sets all three together from the selection count.
        /// </summary>
        private Visibility _insertDownloadedDrawingVisibility;
        public Visibility InsertDownloadedDrawingVisibility
        {
            get
            {
                return _insertDownloadedDrawingVisibility;
            }
            set
            {
                _insertDownloadedDrawingVisibility = value;
                OnPropertyChanged("InsertDownloadedDrawingVisibility");
            }
        }
        private Visibility _gotoContainingFolderVisibility;
        public Visibility GotoContainingFolderVisibility
        {
            get
            {
                return _gotoContainingFolderVisibility;
            }
            set
            {
                _gotoContainingFolderVisibility = value;
                OnPropertyChanged("GotoContainingFolderVisibility");
            }
        }
        private Visibility _deleteDrawingVisibility;
        public Visibility DeleteDrawingVisibility
        {
            get
            {
                return _deleteDrawingVisibility;
            }
            set
            {
                _deleteDrawingVisibility = value;
                OnPropertyChanged("DeleteDrawingVisibility");
            }
        }
        #endregion
        #region Animation properties
        /// <summary>
        /// Gives the 3D RFA button the panel color while that list is shown and a transparent brush
        /// otherwise. The Downloaded3DRFAFolderVisibility setter raises this property's change, so
        /// the highlight follows the active category.
        /// </summary>
        public SolidColorBrush Button3DRFABackGroundBrush
        {
            get
            {
                if (Downloaded3DRFAFolderVisibility == Visibility.Visible)
                {
                    return Settings.PanelBackGroundColorBrush;
                }
                return Settings.TransparentColorBrush;
            }
        }
        /// <summary>
        /// Same highlight rule as the 3D button, keyed on the 2D RFA list visibility.
        /// </summary>
        public SolidColorBrush Button2DRFABackGroundBrush
        {
            get
            {
                if (Downloaded2DRFAFolderVisibility == Visibility.Visible)
                {
                    return Settings.PanelBackGroundColorBrush;
                }
                return Settings.TransparentColorBrush;
            }
        }
        /// <summary>
        /// Same highlight rule, keyed on the DWG list visibility.
        /// </summary>
        public SolidColorBrush ButtonDWGBackGroundBrush
        {
            get
            {
                if (Downloaded2DDWGFolderVisibility == Visibility.Visible)
                {
                    return Settings.PanelBackGroundColorBrush;
                }
                return Settings.TransparentColorBrush;
            }
        }
        #endregion
        #region DownloadedFile section
        /// <summary>
        /// Handler and ExEvent come from the constructor. MakeRequest fills Handler.Request and
        /// then raises ExEvent, so Revit runs the request.
        /// </summary>
        public RequestHandler Handler;
        public Action WebView2RevitBrowserSwitchStart;
        /// <summary>
        /// Created in the constructor. Its three download events drive the progress window and the
        /// list update.
        /// </summary>
        public WebView2DownloadHandler webView2DownloadHandler;
        public Autodesk.Revit.UI.ExternalEvent ExEvent;
        /// <summary>
        /// Each folder is created by its Show method on first use and replaced on reset. It stays
        /// null until that category is first shown, which the download and update code checks
        /// before touching it.
        /// </summary>
        public DownloadedFolder Downloaded3DRFAFolder { get; set; }
        public DownloadedFolder Downloaded2DRFAFolder { get; set; }
        public DownloadedFolder DWGDownloadedFolder { get; set; }
        /// <summary>
        /// A single delegate instance created in the constructor. The += in Main_MouseMove and the
        /// -= in DragSourceQueryContinueDrag therefore refer to the same handler, and the removal
        /// takes effect.
        /// </summary>
        private QueryContinueDragEventHandler queryhandler;
        /// <summary>
        /// Mouse position at the left-button press, relative to the root. Main_MouseMove measures
        /// the drag distance from it.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Item sources for the three lists. AddItemsIntoListView appends to them, the sort methods
        /// swap in sorted copies, and the Show methods swap in empty ones on reset. Each swap
        /// raises a change, so anything bound to the property sees the new instance.
        /// </summary>
        private ObservableCollection<DownloadedFile> _downloaded3DRFAFilesItemSource= new ObservableCollection<DownloadedFile>();
        public ObservableCollection<DownloadedFile> Downloaded3DRFAFilesItemSource
        {
            get
            {
                return _downloaded3DRFAFilesItemSource;
            }
            set
            {
                _downloaded3DRFAFilesItemSource = value;
                OnPropertyChanged("Downloaded3DRFAFilesItemSource");
            }
        }
        private ObservableCollection<DownloadedFile> _downloaded2DRFAFilesItemSource= new ObservableCollection<DownloadedFile>();
        public ObservableCollection<DownloadedFile> Downloaded2DRFAFilesItemSource
        {
            get
            {
                return _downloaded2DRFAFilesItemSource;
            }
            set
            {
                _downloaded2DRFAFilesItemSource = value;
                OnPropertyChanged("Downloaded2DRFAFilesItemSource");
            }
        }
        private ObservableCollection<DownloadedFile> _downloaded2DDWGFilesItemSource= new ObservableCollection<DownloadedFile>();
        public ObservableCollection<DownloadedFile> Downloaded2DDWGFilesItemSource
        {
            get
            {
                return _downloaded2DDWGFilesItemSource;
            }
            set
            {
                _downloaded2DDWGFilesItemSource = value;
                OnPropertyChanged("Downloaded2DDWGFilesItemSource");
            }
        }
        private Visibility _isShow3DRFADownloadedFolder;
        private Visibility _isShow2DRFADownloadedFolder;
        private Visibility _isShowDWGDownloadedFolder;
        /// <summary>
        /// After any Show method, only its own category is Visible. Before the first one, all three
        /// fields hold the default value Visible, so the first branch of SortByName, SortByDate and
        /// UpdateDownloadedFilesImages, the 3D one, matches. The setter also raises changes for two
        /// more names, one of them the matching button brush.
        /// </summary>
        public Visibility Downloaded3DRFAFolderVisibility
        {
            get
            {
                return _isShow3DRFADownloadedFolder;
            }
            set
            {
                _isShow3DRFADownloadedFolder = value;
                OnPropertyChanged("Downloaded3DRFAFolderVisibility");
                OnPropertyChanged("IsShow3DRFADownloadedFolder");
                OnPropertyChanged("Button3DRFABackGroundBrush");
            }
        }
        public Visibility Downloaded2DRFAFolderVisibility
        {
            get
            {
                return _isShow2DRFADownloadedFolder;
            }
            set
            {
                _isShow2DRFADownloadedFolder = value;
                OnPropertyChanged("Downloaded2DRFAFolderVisibility");
                OnPropertyChanged("IsShow2DRFADownloadedFolder");
                OnPropertyChanged("Button2DRFABackGroundBrush");
            }
        }
        public Visibility Downloaded2DDWGFolderVisibility
        {
            get
            {
                return _isShowDWGDownloadedFolder;
            }
            set
            {
                _isShowDWGDownloadedFolder = value;
                OnPropertyChanged("Downloaded2DDWGFolderVisibility");
                OnPropertyChanged("IsShow2DDWGDownloadedFolder");
                OnPropertyChanged("ButtonDWGBackGroundBrush");
            }
        }
        /// <summary>
        /// Set when a download starts and read when it completes, to route the finished file and
        /// load it.
        /// </summary>
        private string DownloadedFileFullName;
        private string _LoadingStatus = "";
        /// <summary>
        /// Shows the translated Loading... text while a browser page loads; it is emptied on
        /// DOMContentLoaded.
        /// </summary>
        public string LoadingStatus
        {
            get
            {
                return _LoadingStatus;
            }
            set
            {
                _LoadingStatus = value;
                OnPropertyChanged("LoadingStatus");
            }
        }
        #endregion
        #region Command section
        /// <summary>
        /// Each command is created in the constructor as a RelayCommand that calls one method of
        /// this class.
        /// </summary>
        public ICommand ICRefreshBrowser { get; set; }
        public ICommand ICRefreshDrawingList { get; set; }
        public ICommand ICShow3DRFADownloadedDrawings { get; set; }
        public ICommand ICShow2DRFADownloadedDrawings { get; set; }
        public ICommand ICShowDWGDownloadedDrawings { get; set; }
        public ICommand ICSort { get; set; }
        public ICommand ICView { get; set; }
        public ICommand ICSortByName { get; set; }
        public ICommand ICSortByDate { get; set; }
        public ICommand ICThumbNailView { get; set; }
        public ICommand ICIconView { get; set; }
        public ICommand ICInsertDownloadedDrawing { get; set; }
        public ICommand ICommandGotoContainingFolder { get; set; }
        public ICommand ICommandDeleteDrawing { get; set; }
        public ICommand ICMoveToEnd { get; set; }
        #endregion
        #region Function Section
        /// <summary>
        /// 20240620
        /// Moves to the end of the listbox UI
        /// </summary>
        public void MoveToEnd()
        {
            try
            {
                // Takes the list box's first visual child as the template's outer Decorator and
                // that Decorator's child as the ScrollViewer. If either cast yields null, nothing
                // scrolls. If _activeListBox is still null, the exception is logged.
                var scrollViewer = VisualTreeHelper.GetChild(_activeListBox, 0) as Decorator;
                if (scrollViewer != null)
                {
                    var scroll = scrollViewer.Child as ScrollViewer;
                    if (scroll != null)
                    {
                        // Stops two units short of the bottom. With an extent of 1000 and a
                        // viewport of 300, the offset becomes 698 rather than the maximum of 700.
                        scroll.ScrollToVerticalOffset(scroll.ExtentHeight - scroll.ViewportHeight - 2);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
        }
        private void DeleteDrawing()
        {
            try
            {
                // Only an explicit No stops here; Yes continues to the deletion.
                if (MessageBox.Show("Do you want to delete all selected files?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                {
                    return;
                }
                // Computed before deleting, against the list's current counts. The list box holds
                // only the loaded part of the folder, so this means every loaded item, not every
                // file on disk.
                bool isDeleteAll = _activeListBox.SelectedItems.Count == _activeListBox.Items.Count;
                System.Collections.IList items = _activeListBox.SelectedItems;
                string errorString = string.Empty;
                // Each failed delete is caught per file so the remaining deletes still run. The
                // failing paths are collected one per line for a single warning at the end.
                foreach (DownloadedFile file in items)
                {
                    try
                    {
                        File.Delete(file.FilePath);
                    }
                    catch
                    {
                        errorString += "- " + file.FilePath + " \n";
                    }
                }
                // Only a full selection triggers RefreshDownloadedFolder. With a partial
                // selection, this method leaves the list contents as they are.
                if (isDeleteAll)
                {
                    RefreshDownloadedFolder();
                }
                if (!string.IsNullOrEmpty(errorString))
                {
                    errorString = "Can not delete files:\n" + errorString;
                    MessageBox.Show(errorString, "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        private void GotoContainingFolder()
        {
            try
            {
                DownloadedFile selectedFile = _activeListBox.SelectedItem as DownloadedFile;
                // Opens Explorer with the file highlighted through the /select switch, and quotes
                // the path so spaces survive. If nothing is selected, this line throws and the
                // error is only logged.
                Process.Start("explorer.exe", string.Format("/select,\"{0}\"", selectedFile.FilePath));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Go to containing folder");
            }
        }
        private void InsertDownloadedDrawing()
        {
            // Uses the single selected item. The context menu shows Insert only when exactly one
            // item is selected.
            DownloadedFile selectedFile = _activeListBox.SelectedItem as DownloadedFile;
            LoadFileToRevit(selectedFile.FilePath);
        }
        private void ChangeRightClickContextMenuVisibility()
        {
            // Shows the entries that fit the selection. For example, two selected items hide
            // Insert and Go to, which act on SelectedItem alone, and keep Delete. Zero selected
            // hides all three and makes the menu background transparent.
            int totalSelected = _activeListBox.SelectedItems.Count;
            if (totalSelected == 0)
            {
                InsertDownloadedDrawingVisibility = Visibility.Collapsed;
                GotoContainingFolderVisibility = Visibility.Collapsed;
                DeleteDrawingVisibility = Visibility.Collapsed;
                _activeListBox.ContextMenu.Background = Brushes.Transparent;
            }
            if (totalSelected == 1)
            {
                InsertDownloadedDrawingVisibility = Visibility.Visible;
                GotoContainingFolderVisibility = Visibility.Visible;
                DeleteDrawingVisibility = Visibility.Visible;
                _activeListBox.ContextMenu.Background = Settings.TabNameBackGroundColorBrush;
            }
            if (totalSelected > 1)
            {
                InsertDownloadedDrawingVisibility = Visibility.Collapsed;
                GotoContainingFolderVisibility = Visibility.Collapsed;
                DeleteDrawingVisibility = Visibility.Visible;
                _activeListBox.ContextMenu.Background = Settings.TabNameBackGroundColorBrush;
            }
        }
        /// <summary>
        /// Switches the cell mode first, so that UpdateDownloadedFilesImages measures the grid with
        /// the new cell size.
        /// </summary>
        private void IconView()
        {
            ThumbnailVisibility = Visibility.Collapsed;
            IconVisibility = Visibility.Visible;
            UpdateDownloadedFilesImages();
        }
        private void ThumbNailView()
        {
            ThumbnailVisibility = Visibility.Visible;
            IconVisibility = Visibility.Collapsed;
            UpdateDownloadedFilesImages();
        }
        /// <summary>
        /// Acts only on the first visible category whose folder exists. It remeasures the grid and
        /// tops up that list; items already loaded are not rebuilt.
        /// </summary>
        private void UpdateDownloadedFilesImages()
        {
            if (Downloaded3DRFAFolderVisibility == Visibility.Visible && Downloaded3DRFAFolder != null)
            {
                UpdateOfItemsDisplayOnScreen(_mainPage.ListBox3DRFADownloadedDrawings);
                LoadItemsIntoListView(Downloaded3DRFAFolder, _mainPage.ListBox3DRFADownloadedDrawings);
            }
            else if (Downloaded2DRFAFolderVisibility == Visibility.Visible && Downloaded2DRFAFolder != null)
            {
                UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DRFADownloadedDrawings);
                LoadItemsIntoListView(Downloaded2DRFAFolder, _mainPage.ListBox2DRFADownloadedDrawings);
            }
            else if (Downloaded2DDWGFolderVisibility == Visibility.Visible && DWGDownloadedFolder != null)
            {
                UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DDWGDownloadedDrawings);
                LoadItemsIntoListView(DWGDownloadedFolder, _mainPage.ListBox2DDWGDownloadedDrawings);
            }
        }
        private void SortByName()
        {
            try
            {
                // Toggles direction by comparing the first and last names. A list running from
                // a.rfa to c.rfa compares negative, so it is sorted descending; the next call sees
                // c.rfa first and sorts ascending.
                if (Downloaded3DRFAFolderVisibility == Visibility.Visible)
                {
                    DownloadedFile file1 = Downloaded3DRFAFilesItemSource.FirstOrDefault();
                    DownloadedFile file2 = Downloaded3DRFAFilesItemSource.LastOrDefault();
                    // An empty list yields null and nothing changes. A single item compares equal
                    // and goes through the descending branch with no visible effect.
                    if (file1 != null && file2 != null)
                    {
                        if (string.Compare(file1.FileName, file2.FileName) > 0)
                        {
                            // Replaces the collection instead of sorting in place, which raises
                            // the change notification. Items that AddItemsIntoListView adds
                            // afterwards are appended at the end of the new collection, outside
                            // the sort order.
                            Downloaded3DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded3DRFAFilesItemSource.OrderBy(p => p.FileName));
                        }
                        else { Downloaded3DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded3DRFAFilesItemSource.OrderByDescending(p => p.FileName)); }
                    }
                }
                else if (Downloaded2DRFAFolderVisibility == Visibility.Visible)
                {
                    DownloadedFile file1 = Downloaded2DRFAFilesItemSource.FirstOrDefault();
                    DownloadedFile file2 = Downloaded2DRFAFilesItemSource.LastOrDefault();
                    if (file1 != null && file2 != null)
                    {
                        if (string.Compare(file1.FileName, file2.FileName) > 0)
                        {
                            Downloaded2DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DRFAFilesItemSource.OrderBy(p => p.FileName));
                        }
                        else { Downloaded2DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DRFAFilesItemSource.OrderByDescending(p => p.FileName)); }
                    }
                }
                else if (Downloaded2DDWGFolderVisibility == Visibility.Visible)
                {
                    DownloadedFile file1 = Downloaded2DDWGFilesItemSource.FirstOrDefault();
                    DownloadedFile file2 = Downloaded2DDWGFilesItemSource.LastOrDefault();
                    if (file1 != null && file2 != null)
                    {
                        if (string.Compare(file1.FileName, file2.FileName) > 0)
                        {
                            Downloaded2DDWGFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DDWGFilesItemSource.OrderBy(p => p.FileName));
                        }
                        else { Downloaded2DDWGFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DDWGFilesItemSource.OrderByDescending(p => p.FileName)); }
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.Message);
            }
        }
        /// <summary>
        /// Holds the Loaded x/y Files line that UpdateLoadedDrawingStatus writes.
        /// </summary>
        public string _loadedDrawingStatus = string.Empty;
        public string LoadedDrawingStatus
        {
            get
            {
                return _loadedDrawingStatus;
            }
            set
            {
                _loadedDrawingStatus = value;
                OnPropertyChanged("LoadedDrawingStatus");
            }
        }

        private void SortByDate()
        {
            try
            {
                if (Downloaded3DRFAFolderVisibility == Visibility.Visible)
                {
                    DownloadedFile file1 = Downloaded3DRFAFilesItemSource.FirstOrDefault();
                    DownloadedFile file2 = Downloaded3DRFAFilesItemSource.LastOrDefault();
                    if (file1 != null && file2 != null)
                    {
                        // Toggles like SortByName but keyed on LastModifiedDate. If the first item
                        // is older than the last, it switches to newest first; otherwise it
                        // switches to oldest first, so equal dates also give oldest first.
                        if (file1.LastModifiedDate < file2.LastModifiedDate)
                        {
                            Downloaded3DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded3DRFAFilesItemSource.OrderByDescending(p => p.LastModifiedDate));
                        }
                        else { Downloaded3DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded3DRFAFilesItemSource.OrderBy(p => p.LastModifiedDate)); }
                    }
                }
                else if (Downloaded2DRFAFolderVisibility == Visibility.Visible)
                {
                    DownloadedFile file1 = Downloaded2DRFAFilesItemSource.FirstOrDefault();
                    DownloadedFile file2 = Downloaded2DRFAFilesItemSource.LastOrDefault();
                    if (file1 != null && file2 != null)
                    {
                        if (file1.LastModifiedDate < file2.LastModifiedDate)
                        {
                            Downloaded2DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DRFAFilesItemSource.OrderByDescending(p => p.LastModifiedDate));
                        }
                        else { Downloaded2DRFAFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DRFAFilesItemSource.OrderBy(p => p.LastModifiedDate)); }
                    }
                }
                else if (Downloaded2DDWGFolderVisibility == Visibility.Visible)
                {
                    DownloadedFile file1 = Downloaded2DDWGFilesItemSource.FirstOrDefault();
                    DownloadedFile file2 = Downloaded2DDWGFilesItemSource.LastOrDefault();
                    if (file1 != null && file2 != null)
                    {
                        if (file1.LastModifiedDate < file2.LastModifiedDate)
                        {
                            Downloaded2DDWGFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DDWGFilesItemSource.OrderByDescending(p => p.LastModifiedDate));
                        }
                        else { Downloaded2DDWGFilesItemSource = new ObservableCollection<DownloadedFile>(Downloaded2DDWGFilesItemSource.OrderBy(p => p.LastModifiedDate)); }
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.Message);
            }
        }
        /// <summary>
        /// Opens the View button's context menu directly below the button. PlacementTarget is set
        /// before IsOpen so the menu anchors there.
        /// </summary>
        private void ViewClick()
        {
            _mainPage.BtView.ContextMenu.IsEnabled = true;
            _mainPage.BtView.ContextMenu.PlacementTarget = _mainPage.BtView;
            _mainPage.BtView.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            _mainPage.BtView.ContextMenu.IsOpen = true;
        }
        /// <summary>
        /// Same as ViewClick, for the Sort button's menu.
        /// </summary>
        private void SortClick()
        {
            _mainPage.BtSort.ContextMenu.IsEnabled = true;
            _mainPage.BtSort.ContextMenu.PlacementTarget = _mainPage.BtSort;
            _mainPage.BtSort.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            _mainPage.BtSort.ContextMenu.IsOpen = true;
        }
        /// <summary>
        /// Makes DWG the only visible category and its list box the active one. Without isReset, an
        /// existing folder is kept and only the status is refreshed. With isReset, or on first use,
        /// it empties the item source, disposes the old folder and rescans *.dwg files before
        /// filling the first screen.
        /// </summary>
        public void ShowDWGDownloadedDrawings(bool isReset = false)
        {
            Serilog.Log.Information("ShowDWGDownloadedDrawings Start");
            try
            {
                Downloaded3DRFAFolderVisibility = Visibility.Collapsed;
                Downloaded2DRFAFolderVisibility = Visibility.Collapsed;
                Downloaded2DDWGFolderVisibility = Visibility.Visible;
                _activeListBox = _mainPage.ListBox2DDWGDownloadedDrawings;
                if (isReset)
                {
                    // The empty collection is set before the folder is disposed and rebuilt, so
                    // the list clears before the rescan.
                    Downloaded2DDWGFilesItemSource = new ObservableCollection<DownloadedFile>();
                    if (DWGDownloadedFolder != null)
                    {
                        DWGDownloadedFolder.Dispose();
                    }
                }
                if (DWGDownloadedFolder == null | isReset)
                {
                    DWGDownloadedFolder = new DownloadedFolder(Settings.DWGDownloadedFolder, "*.dwg");
                    // An empty filter marks this folder as the DWG one. AddItemsIntoListView and
                    // UpdateDownloadedFolder route items by this value.
                    DWGDownloadedFolder.FileContainFilter = string.Empty;
                    DWGDownloadedFolder.GetAllFiles();
                    // The grid is measured before loading, so the first batch is sized for the
                    // list box as it is now.
                    UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DDWGDownloadedDrawings);
                    LoadItemsIntoListView(DWGDownloadedFolder, _mainPage.ListBox2DDWGDownloadedDrawings);
                }
                // Counts the list box items rather than the collection, so the status reports what
                // the list currently holds.
                UpdateLoadedDrawingStatus(_activeListBox.Items.Count, DWGDownloadedFolder);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.Message, e);
            }
            Serilog.Log.Information("ShowDWGDownloadedDrawings End");
        }
        /// <summary>
        /// Same flow as ShowDWGDownloadedDrawings, for the 3D RFA list.
        /// </summary>
        public void Show3DRFADownloadedDrawings(bool isReset = false)
        {
            Serilog.Log.Information("Show3DRFADownloadedDrawings Start");
            try
            {
                Downloaded3DRFAFolderVisibility = Visibility.Visible;
                Downloaded2DRFAFolderVisibility = Visibility.Collapsed;
                Downloaded2DDWGFolderVisibility = Visibility.Collapsed;

                _activeListBox = _mainPage.ListBox3DRFADownloadedDrawings;
                if (isReset)
                {
                    Downloaded3DRFAFilesItemSource = new ObservableCollection<DownloadedFile>();
                    if (Downloaded3DRFAFolder != null)
                    {
                        Downloaded3DRFAFolder.Dispose();
                    }
                }
                if (Downloaded3DRFAFolder == null | isReset)
                {
                    Downloaded3DRFAFolder = new DownloadedFolder(Settings.RFADownloadedFolder, "*.rfa");
                    // The 3D and 2D RFA folders scan the same path with the same *.rfa pattern,
                    // and this filter is what tells them apart. The add and update code match it
                    // case-insensitively.
                    Downloaded3DRFAFolder.FileContainFilter = "_3d_";
                    Downloaded3DRFAFolder.GetAllFiles();
                    UpdateOfItemsDisplayOnScreen(_mainPage.ListBox3DRFADownloadedDrawings);
                    LoadItemsIntoListView(Downloaded3DRFAFolder, _mainPage.ListBox3DRFADownloadedDrawings);
                }
                UpdateLoadedDrawingStatus(_activeListBox.Items.Count, Downloaded3DRFAFolder);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.Message, e);
            }
            Serilog.Log.Information("Show3DRFADownloadedDrawings End");
        }
        /// <summary>
        /// Same flow as ShowDWGDownloadedDrawings, for the 2D RFA list.
        /// </summary>
        public void Show2DRFADownloadedDrawings(bool isReset = false)
        {
            Serilog.Log.Information("Show2DRFADownloadedDrawings Start");
            try
            {
                Downloaded3DRFAFolderVisibility = Visibility.Collapsed;
                Downloaded2DRFAFolderVisibility = Visibility.Visible;
                Downloaded2DDWGFolderVisibility = Visibility.Collapsed;

                _activeListBox = _mainPage.ListBox2DRFADownloadedDrawings;
                if (isReset)
                {
                    Downloaded2DRFAFilesItemSource = new ObservableCollection<DownloadedFile>();
                    if (Downloaded2DRFAFolder != null)
                    {
                        Downloaded2DRFAFolder.Dispose();
                    }
                }
                if (Downloaded2DRFAFolder == null | isReset)
                {
                    Downloaded2DRFAFolder = new DownloadedFolder(Settings.RFADownloadedFolder, "*.rfa");
                    // OnWebView2DownloadCompleted looks for this same _2do_ key in a new file's
                    // path to send the file to this folder.
                    Downloaded2DRFAFolder.FileContainFilter = "_2do_";
                    Downloaded2DRFAFolder.GetAllFiles();
                    UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DRFADownloadedDrawings);
                    LoadItemsIntoListView(Downloaded2DRFAFolder, _mainPage.ListBox2DRFADownloadedDrawings);
                }
                UpdateLoadedDrawingStatus(_activeListBox.Items.Count, Downloaded2DRFAFolder);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.Message, e);
            }
            Serilog.Log.Information("Show2DRFADownloadedDrawings End");
        }
        #region ScrollChanged
        /// <summary>
        /// Resizing a list reruns its scroll logic, so a larger area gets topped up with more
        /// items.
        /// </summary>
        private void ListBox3DRFADownloadedDrawings_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            ListBox3DRFADownloadedDrawings_ScrollChanged();
        }
        private void ListBox2DRFADownloadedDrawings_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            ListBox2DRFADownloadedDrawings_ScrollChanged();
        }
        private void ListBox2DDWGDownloadedDrawings_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            ListBox2DDWGDownloadedDrawings_ScrollChanged();
        }
        #endregion
        #region ScrollChanged Section
        /// <summary>
        /// Sets maxItemColumn and maxItemRow from the list box's rendered size and the current cell
        /// size. A 600 by 500 list gives floor(600/144)=4 columns and floor(500/158)=3 rows in
        /// thumbnail mode, or floor(600/168)=3 and floor(500/28)=17 in icon mode. A zero width or
        /// height leaves the previous value, which starts at 0.
        /// </summary>
        private void UpdateOfItemsDisplayOnScreen(ListBox listBox)
        {
            Serilog.Log.Information("UpdateOfItemsDisplayOnScreen Start");
            try
            {
                if (listBox != null)
                {
                    int thumbnailStepWidth = ThumbnailVisibility == Visibility.Visible ? thumbnailItemWidth : iconItemWidth;
                    int thumbnailStepHeight = ThumbnailVisibility == Visibility.Visible ? thumbnailItemHeight : iconItemHeight;
                    double dataWidth = listBox.ActualWidth;
                    double dataHeight = listBox.ActualHeight;
                    if (dataWidth != 0 && thumbnailStepWidth != 0)
                    {
                        maxItemColumn = (int)Math.Floor(dataWidth / thumbnailStepWidth);
                    }
                    if (dataHeight != 0 && thumbnailStepHeight != 0)
                    {
                        maxItemRow = (int)Math.Floor(dataHeight / thumbnailStepHeight);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, "UpdateOfItemsDisplayOnScreen Error");
            }
            Serilog.Log.Information("UpdateOfItemsDisplayOnScreen End");
        }
        /// <summary>
        /// Decides how many items to add, based on how many the list already holds (totalRow is an
        /// item count) and the measured grid. With 4 columns and 3 rows, a screen holds 12. From 0
        /// items it adds up to 16, one row past the screen. At exactly 12, or when isAddARow is
        /// set, it adds one row. With a partial last row it fills up to the row's end. Otherwise it
        /// only nudges the scroll position.
        /// </summary>
        private void LoadItemsIntoListView(DownloadedFolder folder, ListBox updateListBox, bool isAddARow = false)
        {
            Serilog.Log.Information("LoadItemsIntoListView Start");
            try
            {
                if (folder == null) { return; }
                int totalRow = updateListBox.Items.Count;
                // The item count that completes the last row, but never less than a full screen.
                // With 4 columns and 3 rows, 14 items give max(ceil(14/4)=4, 3)*4 = 16, and 5
                // items give max(2, 3)*4 = 12.
                int notFulfillRow = (int)Math.Max(Math.Ceiling((float)totalRow / maxItemColumn), maxItemRow) * maxItemColumn;
                // Stops once every file in the folder is listed, so no branch below asks for more
                // files than exist.
                if (totalRow >= folder.FilesQty) { return; }
                if (isAddARow || totalRow == maxItemRow * maxItemColumn)
                {
                    #region Add only each rows
                    AddItemsIntoListView(folder, updateListBox, totalRow, totalRow + maxItemColumn);
                    Serilog.Log.Information("LoadItemsIntoListView End");
                    #endregion
                }
                else if (totalRow < maxItemRow * maxItemColumn)
                {
                    #region Add rows begin when total item < maxItemRow * maxItemColumn
                    // The end index works out to one screen plus one row: from 5 items with a 4 by
                    // 3 grid, it is 5 + (12 - 5 + 4) = 16.
                    AddItemsIntoListView(folder, updateListBox, totalRow, totalRow + (maxItemRow * maxItemColumn - totalRow + maxItemColumn));
                    Serilog.Log.Information("LoadItemsIntoListView End");
                    #endregion
                }
                else if (totalRow < notFulfillRow)
                {
                    #region Add rows until total item > maxItemRow * maxItemColumn
                    // Reached when the list holds more than a screen and its last row is partial.
                    // With 14 items and 4 columns, it adds the items at indexes 14 and 15.
                    AddItemsIntoListView(folder, updateListBox, totalRow, notFulfillRow);
                    Serilog.Log.Information("LoadItemsIntoListView End");
                    #endregion
                }
                else
                {
                    // Scroll to the end of the list
                    var scrollViewer = VisualTreeHelper.GetChild(updateListBox, 0) as Decorator;
                    if (scrollViewer != null)
                    {
                        var scroll = scrollViewer.Child as ScrollViewer;
                        // Acts only when the view sits within 0.25 of the bottom. It then moves to
                        // half a unit above the bottom, for example offset 699.5 for an extent of
                        // 1000 and a viewport of 300.
                        if (scroll != null && (scroll.ExtentHeight - (scroll.VerticalOffset + scroll.ViewportHeight) < 0.25))
                        {
                            scroll.ScrollToVerticalOffset(scroll.ExtentHeight - scroll.ViewportHeight - 0.5);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "LoadItemsIntoListView Error");
            }
            Serilog.Log.Information("LoadItemsIntoListView End");
        }
        /// <summary>
        /// Adds folder items from startIndex up to, but not including, endIndex, clipped to
        /// FilesQty. For example, start 12 and end 16 with 14 files adds the items at indexes 12
        /// and 13. The status line is refreshed at the end.
        /// </summary>
        private void AddItemsIntoListView(DownloadedFolder folder, ListBox updateListBox, int startIndex, int endIndex)
        {
            Serilog.Log.Information("AddItemsIntoListView Start");
            Serilog.Log.Information($"AddItemsIntoListView startIndex:{startIndex}");
            Serilog.Log.Information($"AddItemsIntoListView endIndex:{endIndex}");
            try
            {
                for (int i = startIndex; i < endIndex && i < folder.FilesQty; i++)
                {
                    var item = folder.DownloadedFiles[i];
                    #region Ensure File Is Not locked If an error happens wait a second
                    // Each file gets up to five checks about one second apart. If it is still
                    // locked on the fifth check, it is listed all the same.
                    for (int lockedLoop = 0; lockedLoop < 5; lockedLoop++)
                    {
                        if (!FileUtility.IsFileLocked(item.FilePath))
                        {
                            break;
                        }
                        else if (lockedLoop == 4) { break; }
                        // The sleep runs on the calling thread, so a file that stays locked holds
                        // that thread for about four seconds before it is listed.
                        System.Threading.Thread.Sleep(1000);
                    }
                    // The icon and thumbnail are fetched for every item in the range, including
                    // items the list already holds.
                    item.GetIcon();
                    item.GetThumbnail();
                    #endregion
                    // Items already in the list box are skipped, so overlapping ranges do not
                    // create duplicates. The check reads the list box items, while the add goes to
                    // the matching collection.
                    if (!updateListBox.Items.Contains(item))
                    {
                        #region Check and add item into DownloadFilesItemSource
                        // Routes by the folder's filter: _3d_ and _2do_ match case-insensitively,
                        // an empty or null filter means DWG, and any other value adds nothing.
                        if (string.Compare(folder.FileContainFilter, "_3d_", true) == 0 && Downloaded3DRFAFilesItemSource != null)
                        {
                            Downloaded3DRFAFilesItemSource.Add(item);
                        }
                        else if (string.Compare(folder.FileContainFilter, "_2do_", true) == 0 && Downloaded2DRFAFilesItemSource != null)
                        {
                            Downloaded2DRFAFilesItemSource.Add(item);
                        }
                        else if (string.IsNullOrEmpty(folder.FileContainFilter) && Downloaded2DDWGFilesItemSource != null)
                        {
                            Downloaded2DDWGFilesItemSource.Add(item);
                        }
                        #endregion
                    }
                }
                // Reports the list box count after the adds, next to the folder total.
                UpdateLoadedDrawingStatus(updateListBox.Items.Count, folder);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "AddItemsIntoListView Error");
            }
            Serilog.Log.Information("AddItemsIntoListView End");
        }
        private void UpdateLoadedDrawingStatus(int loadedQty, DownloadedFolder folder)
        {
            Serilog.Log.Information("UpdateLoadedDrawingStatus Start");
            try
            {
                // Wraps the counts in translated words: with 16 loaded out of 40, it reads Loaded
                // 16/40 Files in the current language. A null folder throws inside the try and
                // leaves the previous text in place.
                LoadedDrawingStatus = $"{Utility.ConvertToSelectedLang("Loaded", DFRApplication.thisApp.CurrentLanguage)} {loadedQty}/{folder.FilesQty} {Utility.ConvertToSelectedLang("Files", DFRApplication.thisApp.CurrentLanguage)}";
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "UpdateLoadedDrawingStatus Error");
            }
            Serilog.Log.Information("UpdateLoadedDrawingStatus End");
        }
        /// <summary>
        /// Public entry point for the DWG list's scroll handling: remeasure the grid, then load.
        /// Passing isAddNewRow forces one more row even when the screen is not exactly full.
        /// </summary>
        public void ListBox2DDWGDownloadedDrawings_ScrollChanged(bool isAddNewRow = false)
        {
            Serilog.Log.Information("ListBox2DDWGDownloadedDrawings_ScrollChanged Start");
            try
            {
                UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DDWGDownloadedDrawings);
                LoadItemsIntoListView(DWGDownloadedFolder, _mainPage.ListBox2DDWGDownloadedDrawings, isAddNewRow);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
            Serilog.Log.Information("ListBox2DDWGDownloadedDrawings_ScrollChanged End");
        }
        /// <summary>
        /// Same as the DWG variant, for the 2D RFA list.
        /// </summary>
        public void ListBox2DRFADownloadedDrawings_ScrollChanged(bool isAddNewRow = false)
        {
            Serilog.Log.Information("ListBox2DRFADownloadedDrawings_ScrollChanged Start");
            try
            {
                UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DRFADownloadedDrawings);
                LoadItemsIntoListView(Downloaded2DRFAFolder, _mainPage.ListBox2DRFADownloadedDrawings, isAddNewRow);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
            Serilog.Log.Information("ListBox2DRFADownloadedDrawings_ScrollChanged End");
        }
        /// <summary>
        /// Same as the DWG variant, for the 3D RFA list.
        /// </summary>
        public void ListBox3DRFADownloadedDrawings_ScrollChanged(bool isAddNewRow = false)
        {
            Serilog.Log.Information("ListBox3DRFADownloadedDrawings_ScrollChanged Start");
            try
            {
                UpdateOfItemsDisplayOnScreen(_mainPage.ListBox3DRFADownloadedDrawings);
                LoadItemsIntoListView(Downloaded3DRFAFolder, _mainPage.ListBox3DRFADownloadedDrawings, isAddNewRow);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
            Serilog.Log.Information("ListBox3DRFADownloadedDrawings_ScrollChanged End");
        }
        #endregion
        private void DownloadedDrawings_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Runs only when the downloaded drawings area turns visible. It opens the 3D RFA
                // category each time, keeping that category's existing folder since no reset is
                // passed.
                if ((bool)e.NewValue)
                {
                    Show3DRFADownloadedDrawings();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Logger.Error(ex.Message);
            }
        }
        /// <summary>
        /// Scrolls the active list to the top, then rebuilds the visible category from disk through
        /// its Show method with isReset true. Dispatcher.Invoke runs this synchronously on the
        /// page's thread, so a caller on another thread waits for it to finish.
        /// </summary>
        public void RefreshDownloadedFolder()
        {
            Serilog.Log.Information("RefreshDownloadedFolder Start");
            try
            {
                _mainPage.Dispatcher.Invoke(new Action(() =>
                {
                    var scrollViewer = VisualTreeHelper.GetChild(_activeListBox, 0) as Decorator;
                    if (scrollViewer != null)
                    {
                        var scroll = scrollViewer.Child as ScrollViewer;
                        if (scroll != null)
                        {
                            scroll.ScrollToVerticalOffset(0);
                        }
                    }
                    if (Downloaded3DRFAFolderVisibility == Visibility.Visible)
                    {
                        Show3DRFADownloadedDrawings(true);
                    }
                    else if (Downloaded2DRFAFolderVisibility == Visibility.Visible)
                    {
                        Show2DRFADownloadedDrawings(true);
                    }
                    else if (Downloaded2DDWGFolderVisibility == Visibility.Visible)
                    {
                        ShowDWGDownloadedDrawings(true);
                    }
                }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
            Serilog.Log.Information("RefreshDownloadedFolder End");
        }
        /// <summary>
        /// Applies one file change to the list that fileFilter selects, using the same keys as
        /// AddItemsIntoListView. A removal takes the item out of the collection only. An add tops
        /// the list up from the folder, so the file must already be in the folder's
        /// DownloadedFiles, as OnWebView2DownloadCompleted arranges. In both cases the status is
        /// rebuilt from the collection count.
        /// </summary>
        public void UpdateDownloadedFolder(DownloadedFile file, string fileFilter, bool isRemove)
        {
            Serilog.Log.Information("UpdateDownloadedFolder Start");
            try
            {
                _mainPage.Dispatcher.Invoke(new Action(() =>
                {
                    if (string.Compare(fileFilter, "_3d_", true) == 0 && Downloaded3DRFAFilesItemSource != null)
                    {
                        if (isRemove)
                        {
                            Downloaded3DRFAFilesItemSource.Remove(file);
                        }
                        else
                        {
                            UpdateOfItemsDisplayOnScreen(_mainPage.ListBox3DRFADownloadedDrawings);
                            LoadItemsIntoListView(Downloaded3DRFAFolder, _mainPage.ListBox3DRFADownloadedDrawings);
                        }
                        UpdateLoadedDrawingStatus(Downloaded3DRFAFilesItemSource.Count, Downloaded3DRFAFolder);
                    }
                    else if (string.Compare(fileFilter, "_2do_", true) == 0 && Downloaded2DRFAFilesItemSource != null)
                    {
                        if (isRemove)
                        {
                            Downloaded2DRFAFilesItemSource.Remove(file);
                        }
                        else
                        {
                            UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DRFADownloadedDrawings);
                            LoadItemsIntoListView(Downloaded2DRFAFolder, _mainPage.ListBox2DRFADownloadedDrawings);
                        }
                        UpdateLoadedDrawingStatus(Downloaded2DRFAFilesItemSource.Count, Downloaded2DRFAFolder);
                    }
                    else if (string.IsNullOrEmpty(fileFilter) && Downloaded2DDWGFilesItemSource != null)
                    {
                        if (isRemove)
                        {
                            Downloaded2DDWGFilesItemSource.Remove(file);
                        }
                        else
                        {
                            UpdateOfItemsDisplayOnScreen(_mainPage.ListBox2DDWGDownloadedDrawings);
                            LoadItemsIntoListView(DWGDownloadedFolder, _mainPage.ListBox2DDWGDownloadedDrawings);
                        }
                        UpdateLoadedDrawingStatus(Downloaded2DDWGFilesItemSource.Count, DWGDownloadedFolder);
                    }
                }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            Serilog.Log.Information("UpdateDownloadedFolder End");
        }

        /// <summary>
        /// Reloads whichever of the two browsers are visible.
        /// </summary>
        private void RefreshBrowser()
        {
            try
            {
                if (_mainPage.RevitBrowser != null && _mainPage.RevitBrowser.IsVisible)
                {
                    _mainPage.RevitBrowser.Reload();
                }
                if (_mainPage.DWGBrowser != null && _mainPage.DWGBrowser.IsVisible)
                {
                    _mainPage.DWGBrowser.Reload();
                }
                // The null sender makes ButtonWrappanel_SizeChanged skip its work, so this call
                // leaves the spacer unchanged.
                ButtonWrappanel_SizeChanged(null, null);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Waits for the file to be free, then dispatches on its extension. .dwg and .dxf become a
        /// DWG load request and .rfa an RFA load request. Any other extension closes the progress
        /// window and offers to show the file in Explorer.
        /// </summary>
        public void LoadFileToRevit(string filePath)
        {
            try
            {
                #region Ensure File Is Not locked If an error happens wait a second
                // Up to five checks, with a one-second sleep after each locked result. A file
                // still locked after about five seconds is passed on anyway, and the calling
                // thread is blocked during the wait.
                for (int i = 0; i < 5; i++)
                {
                    if (!FileUtility.IsFileLocked(filePath))
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
                #endregion
                string fileExtension = Path.GetExtension(filePath);
                // The extension is matched exactly as returned, so upper-case extensions fall
                // through to the default case.
                switch (fileExtension)
                {
                    case ".dwg":
                    case ".dxf":
                        MakeRequest(RequestId.LoadDWGFile, filePath);
                        break;
                    case ".rfa":
                        MakeRequest(RequestId.LoadRFAFile, filePath);
                        break;
                    default:
                        if (_processView != null && _processView.IsActive)
                        {
                            _processView.Close();
                        }
                        if (MessageBox.Show($"This {fileExtension} file must be placed manually.\n Click ok to go to containing folder.", "Warning!", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            Process.Start("explorer.exe", string.Format("/select,\"{0}\"", filePath));
                        }
                        break;

                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex.ToString(), ex);
            }
        }
        /// <summary>
        /// Update request and raise
        /// </summary>
        /// <param name="request"></param>
        private async void MakeRequest(RequestId request, string inputString)
        {
            try
            {
                // While the RFA browser is showing, a JPEG snapshot of it replaces the live
                // browsers until the handler raises WebView2RevitBrowserSwitchEnd. The flag
                // records that this swap happened, so OnWebView2RevitBrowserSwitchEnd only undoes
                // swaps made here.
                if (_mainPage.Browsers.Visibility == Visibility.Visible && _mainPage.RevitBrowser.Visibility == Visibility.Visible)
                {
                    IsWebView2RevitBrowserSwitchCallEnd = true;
                    var img = _mainPage.BrowsersSwitchImage;
                    // Awaiting the capture returns control to the caller before the request is
                    // made. Because the method is async void, callers cannot wait for it, and any
                    // exception ends at the catch below.
                    var rawbits = await GrabpicRevitBrowser();
                    img.Source = ImageFromBuffer(rawbits);
                    // The live browsers are hidden only after the snapshot has been assigned to
                    // the image.
                    _mainPage.Browsers.Visibility = Visibility.Collapsed;
                    _mainPage.BrowsersSwitch.Visibility = Visibility.Visible;
                }
                else
                {
                    IsWebView2RevitBrowserSwitchCallEnd = false;
                }
                // The request and file path are both set before Raise, because Raise hands control
                // to Revit, which later runs the handler against these values.
                Handler.Request.Make(request);
                Handler.Request.FilePath = inputString;
                ExEvent.Raise();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        /// <summary>
        /// Captures the current WebView2 view as JPEG into memory. ToArray copies the bytes out
        /// before the using block disposes the stream.
        /// </summary>
        private async Task<Byte[]> GrabpicRevitBrowser()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                await _mainPage.RevitBrowser.CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Jpeg, ms);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Wraps the bytes in a stream that the bitmap decodes from. The stream is not disposed
        /// here; the BitmapImage holds the reference to it.
        /// </summary>
        private BitmapImage ImageFromBuffer(Byte[] bytes)
        {
            System.IO.MemoryStream stream = new MemoryStream(bytes);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }
        private void Main_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point mousePos = e.GetPosition(null);
                Vector diff = _startPoint - mousePos;
                // A drag starts only while the left button is held and the pointer has moved past
                // the system's minimum drag distance from _startPoint on either axis.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Get the dragged ListViewItem
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        var draggedItem = FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);
                        if (draggedItem == null) { return; }
                        // Subscribed once per drag and removed in DragSourceQueryContinueDrag when
                        // the buttons are released.
                        _activeListBox.QueryContinueDrag += queryhandler;
                        // Find the data behind the ListViewItem
                        DownloadedFile item = (DownloadedFile)_activeListBox.ItemContainerGenerator.ItemFromContainer(draggedItem);
                        // Initialize the drag & drop operation
                        DataObject dragData = new DataObject("myContact", item);
                        // DoDragDrop runs the drag loop and returns only when the drag ends. The
                        // DownloadedFile travels under a custom format name.
                        DragDrop.DoDragDrop(draggedItem, dragData, DragDropEffects.Move);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        private void DragSourceQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                // KeyStates None means no mouse button or modifier key is down, which ends the
                // drag. The handler then unsubscribes itself and loads the file only if the cursor
                // is outside the page, so a drop inside the page does nothing.
                if (e.KeyStates == DragDropKeyStates.None)
                {
                    _activeListBox.QueryContinueDrag -= queryhandler;
                    e.Handled = true;
                    // Reads SelectedItem from the sending list box, not the item that was dragged.
                    DownloadedFile file = (DownloadedFile)((ListBox)sender).SelectedItem;
                    if (file != null && IsMouseOutOfPage())
                    {
                        LoadFileToRevit(file.FilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Information(ex.ToString());
                // On an error, it logs the error and posts the same call again to the page's
                // dispatcher with the same arguments.
                _mainPage.Dispatcher.BeginInvoke(() =>
                {
                    DragSourceQueryContinueDrag(sender, e);
                });
            }
        }
        /// <summary>
        /// Converts the screen cursor position into DrawingFinderPage.Main coordinates and tests it
        /// against the page size, with the edges counting as inside. On a 400 by 600 page, a local
        /// point of (-10, 50) is outside. Any failure returns false, which blocks the load.
        /// </summary>
        private bool IsMouseOutOfPage()
        {
            try
            {
                var mousePos = InterceptMouse.GetCursorPosition();
                var localMouse = DrawingFinderPage.Main.PointFromScreen(mousePos);
                var locX = localMouse.X;
                var locY = localMouse.Y;
                var width = DrawingFinderPage.Main.ActualWidth;
                var height = DrawingFinderPage.Main.ActualHeight;
                bool isMouseInWindow =
                  locX >= 0 &&
                  locX <= width &&
                  locY >= 0 &&
                  locY <= height;
                return !isMouseInWindow;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString(), ex);
                return false;
            }
        }
        /// <summary>
        /// Walks up the visual tree from current, testing current itself first. Returns the first
        /// node of type T, or null once past the root.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
        private void Main_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                _startPoint = e.GetPosition(null);
                // Clears the selection when the exact visual hit is anything other than a
                // ListBoxItem, such as empty space on the page.
                var hit = VisualTreeHelper.HitTest(_mainPage, e.GetPosition(_mainPage));
                if (hit != null && hit.VisualHit.GetType() != typeof(ListBoxItem))
                {
                    _activeListBox?.UnselectAll();
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Information(ex.ToString());
            }
        }
        private void Main_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_activeListBox == null) { return; }
                // With zero or one item selected, a right click selects just the item under the
                // cursor, so the menu acts on that item. With several selected, the selection is
                // kept so Delete covers all of them.
                if (_activeListBox.SelectedItems.Count == 1 || _activeListBox.SelectedItems.Count == 0)
                {
                    _activeListBox.SelectedItems.Clear();//solve problem quickly changing multiple clicks;
                    var draggedItem = FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);
                    if (draggedItem != null)
                    {
                        _activeListBox.SelectedItems.Add((DownloadedFile)draggedItem.DataContext);
                    }
                }
                ChangeRightClickContextMenuVisibility();
            }
            catch (Exception ex)
            {
                Serilog.Log.Information(ex.ToString(), ex);
            }
        }
        private void OnWebView2BeforeDownloadFired(object sender, CoreWebView2DownloadOperation e)
        {
            try
            {
                // Records the path the finished file will land at. It then pauses the three
                // folders' created-file watching and opens a progress window titled with the
                // suggested name.
                string defaultFileName = webView2DownloadHandler.GetSuggestedFileName(e);
                DownloadedFileFullName = FileUtility.GetDownloadedFilePath(defaultFileName);
                // The download itself is added on completion, so the watchers stop adding new
                // files until then.
                Downloaded3DRFAFolder?.UnWatchCreatedFile();
                Downloaded2DRFAFolder?.UnWatchCreatedFile();
                DWGDownloadedFolder?.UnWatchCreatedFile();
                // A new window is made for each download; the bytes-received and completion
                // handlers reach it through this field.
                _processView = new ProcessView();
                _processView.Title = "Download file " + defaultFileName;
                _processView.Show();
            }
            catch (Exception ex)
            {
                Serilog.Log.Information(ex.ToString());
            }
        }
        private void OnWebView2DownloadBytesReceived(object sender, CoreWebView2DownloadOperation e)
        {
            try
            {
                if (_processView != null)
                {
                    // Percentage of bytes received: 2,500,000 out of 10,000,000 gives 25.
                    // TotalBytesToReceive is nullable, so an unknown total throws on Value and is
                    // only logged.
                    double progressPercentage = (double)e.BytesReceived / e.TotalBytesToReceive.Value * 100;
                    // The bar update is queued onto the progress window's own dispatcher.
                    _processView.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        _processView.mBar.Value = progressPercentage;
                    }));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        private void OnWebView2DownloadCompleted(object sender, CoreWebView2DownloadOperation e)
        {
            try
            {
                // The progress window closes and the watching starts again however the download
                // ended, completed or interrupted.
                _processView.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Closes the window opened at download start, queued on that window's
                    // dispatcher.
                    _processView.Close();
                }));
                // Only a completed download is added and loaded; other end states go straight to
                // restarting the watchers.
                if (e.State == CoreWebView2DownloadState.Completed)
                {
                    var addedFile = new DownloadedFile(DownloadedFileFullName);
                    addedFile.GetThumbnail();
                    addedFile.GetIcon();
                    // Routes by extension. .dwg and .dxf go to the DWG folder. An .rfa with _2do_
                    // anywhere in its lower-cased full path goes to the 2D folder, and any other
                    // .rfa to the 3D folder. A folder that has not been created yet is skipped.
                    switch (Path.GetExtension(DownloadedFileFullName))
                    {
                        case ".dwg":
                        case ".dxf":
                            if (DWGDownloadedFolder != null && DWGDownloadedFolder.DownloadedFiles != null)
                            {
                                DWGDownloadedFolder.DownloadedFiles.Add(addedFile);
                                // FilesQty is recounted after the append, so
                                // LoadItemsIntoListView, reached through UpdateDownloadedFolder,
                                // sees one more file and can list it.
                                DWGDownloadedFolder.FilesQty = DWGDownloadedFolder.DownloadedFiles.Count();
                                UpdateDownloadedFolder(addedFile, DWGDownloadedFolder.FileContainFilter, false);
                            }
                            break;
                        case ".rfa":
                            if (DownloadedFileFullName.ToLower().Contains("_2do_"))
                            {
                                if (Downloaded2DRFAFolder != null && Downloaded2DRFAFolder.DownloadedFiles != null)
                                {
                                    Downloaded2DRFAFolder.DownloadedFiles.Add(addedFile);
                                    Downloaded2DRFAFolder.FilesQty = Downloaded2DRFAFolder.DownloadedFiles.Count();
                                    UpdateDownloadedFolder(addedFile, Downloaded2DRFAFolder.FileContainFilter, false);

                                }
                            }
                            else
                            {
                                if (Downloaded3DRFAFolder != null && Downloaded3DRFAFolder.DownloadedFiles != null)
                                {
                                    Downloaded3DRFAFolder.DownloadedFiles.Add(addedFile);
                                    Downloaded3DRFAFolder.FilesQty = Downloaded3DRFAFolder.DownloadedFiles.Count();
                                    UpdateDownloadedFolder(addedFile, Downloaded3DRFAFolder.FileContainFilter, false);
                                }
                            }
                            break;
                    }
                    // The file is loaded into Revit whatever its extension, even when no folder
                    // took it; other extensions end at the manual-placement prompt.
                    LoadFileToRevit(DownloadedFileFullName);
                }
                // Watching starts on every existing folder after each download.
                if (Downloaded3DRFAFolder != null)
                {
                    Downloaded3DRFAFolder.WatchCreatedFile();
                }
                if (Downloaded2DRFAFolder != null)
                {
                    Downloaded2DRFAFolder.WatchCreatedFile();
                }
                if (DWGDownloadedFolder != null)
                {
                    DWGDownloadedFolder.WatchCreatedFile();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Information(ex.ToString());
            }
        }
        #endregion
        #region Function section
        private void _mainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // For Revit versions before 2018, the page is scaled by the inverse of the device
                // DPI transform. At 150 percent scaling, M11 is 1.5 and the page scales by about
                // 0.667. Freezing makes the transform read-only.
                if (DFRApplication.thisApp.Revit_Version < 2018)
                {
                    Matrix m = PresentationSource.FromVisual(_mainPage).CompositionTarget.TransformToDevice;
                    var dpiTransform = new ScaleTransform(1 / m.M11, 1 / m.M22);
                    if (dpiTransform.CanFreeze) { dpiTransform.Freeze(); }
                    _mainPage.LayoutTransform = dpiTransform;
                }

            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
        }
        private void ButtonWrappanel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                _mainPage.Dispatcher.Invoke(new Action(() =>
                {
                    if (sender != null)
                    {
                        // The Spacing element gets the wrap panel width left after the mode label,
                        // the refresh button, the three category buttons, and the sort and view
                        // buttons, minus 30 more for margins, and never less than 0. A 900-wide
                        // panel with 510 of buttons leaves 360.
                        var wrapWidth = ((WrapPanel)sender).ActualWidth - _mainPage.TBBrowserMode.ActualWidth - _mainPage.BRefresh.ActualWidth - _mainPage.B3DRFA.ActualWidth- _mainPage.B2DRFA.ActualWidth - _mainPage.B2DDWG.ActualWidth -  _mainPage.BtSort.ActualWidth - _mainPage.BtView.ActualWidth;
                        wrapWidth -= 30;//margins
                        _mainPage.Spacing.Width = Math.Max(wrapWidth, 0);
                    }
                }));
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
        }
        public void CoreWebView2_DOMContentLoaded(object sender, CoreWebView2DOMContentLoadedEventArgs e)
        {
            // DOMContentLoaded clears the Loading... text that ContentLoading set.
            LoadingStatus = string.Empty;
        }
        public void CoreWebView2_ContentLoading(object sender, CoreWebView2ContentLoadingEventArgs e)
        {
            // Shows the translated Loading word with an ellipsis while a page loads.
            LoadingStatus = $"{Utility.ConvertToSelectedLang("Loading", DFRApplication.thisApp.CurrentLanguage)}...";
        }
        #endregion
        /// <summary>
        /// Start address for the RFA browser, read from Settings when the view model is created.
        /// </summary>
        public string RevitBrowserAddress { get; set; } = Settings.RevitLink;  
         
        #region Text section
        /// <summary>
        /// These defaults are replaced with translated text in the constructor. The menu entries
        /// keep their ten-space lead in both forms.
        /// </summary>
        public string SortText { get; set; } = "Sort";
        public string ViewText { get; set; } = "View";
        public string ByNameText { get; set; } = "          By Name";
        public string ByDownloadedDateText { get; set; } = "          By Downloaded Date";
        public string ThumbnailText { get; set; } = "          Thumbnail";
        public string SmallIconText { get; set; } = "          Small Icon";
        public string InsertText { get; set; } = "          Insert";
        public string GoToText { get; set; } = "          Go to containing folder";
        public string DeleteText { get; set; } = "          Delete selected file";
        #endregion
        #region DWG
        public string DWGBrowserAddress { get; set; } = "https://drawings.example/resources/drawings?v=%3Arelevance%3AdrawingFileType%3ADWG";
        #endregion
        public DrawingFinderVM(DrawingFinderPage view, Autodesk.Revit.UI.ExternalEvent exEvent, RequestHandler handler)
        {
            // Wires the page before it is used: browser visibility, list box size events, page
            // mouse events, the download handler and the commands. The downloaded drawings area
            // starts collapsed, so its first turn to visible triggers Show3DRFADownloadedDrawings.
            _mainPage = view;
            Handler = handler;
            ExEvent = exEvent;
            _mainPage.Loaded += _mainPage_Loaded;
            webView2DownloadHandler = new WebView2DownloadHandler();
            queryhandler = new QueryContinueDragEventHandler(DragSourceQueryContinueDrag);
            // Set up visibility of RFA/DWG Drawings
            _mainPage.Browsers.Visibility = Visibility.Visible;
            // The RFA browser starts shown and the DWG browser hidden; the IsVisibleChanged
            // handlers keep ActiveBrowserName in step with this.
            _mainPage.RevitBrowser.Visibility = Visibility.Visible;
            _mainPage.RevitBrowser.IsVisibleChanged += RevitBrowser_IsVisibleChanged;
            _mainPage.DWGBrowser.Visibility = Visibility.Collapsed;
            _mainPage.DWGBrowser.IsVisibleChanged += DWGBrowser_IsVisibleChanged;
            // Bind event after rendering
            _mainPage.ListBox2DDWGDownloadedDrawings.SizeChanged += ListBox2DDWGDownloadedDrawings_SizeChanged;
            _mainPage.ListBox2DRFADownloadedDrawings.SizeChanged += ListBox2DRFADownloadedDrawings_SizeChanged;
            _mainPage.ListBox3DRFADownloadedDrawings.SizeChanged += ListBox3DRFADownloadedDrawings_SizeChanged;
            _mainPage.DownloadedDrawings.Visibility = Visibility.Collapsed;
            _mainPage.PreviewMouseRightButtonDown += Main_PreviewMouseRightButtonDown;
            _mainPage.MouseLeftButtonDown += Main_MouseLeftButtonDown;
            _mainPage.MouseMove += Main_MouseMove;
            _mainPage.DownloadedDrawings.IsVisibleChanged += DownloadedDrawings_IsVisibleChanged;
            _mainPage.ButtonWrappanel.SizeChanged += ButtonWrappanel_SizeChanged;
            webView2DownloadHandler.OnBeforeDownloadFired += OnWebView2BeforeDownloadFired;
            webView2DownloadHandler.OnDownloadBytesReceived += OnWebView2DownloadBytesReceived;
            webView2DownloadHandler.OnDownloadCompleted += OnWebView2DownloadCompleted;
            #region Command section
            ICRefreshBrowser = new RelayCommand(() => { RefreshBrowser(); });
            ICShow3DRFADownloadedDrawings = new RelayCommand(() => { Show3DRFADownloadedDrawings(); });
            ICShow2DRFADownloadedDrawings = new RelayCommand(() => { Show2DRFADownloadedDrawings(); });
            ICShowDWGDownloadedDrawings = new RelayCommand(() => { ShowDWGDownloadedDrawings(); });
            ICRefreshDrawingList = new RelayCommand(() => { RefreshDownloadedFolder(); });
            ICSort = new RelayCommand(() => { SortClick(); });
            ICView = new RelayCommand(() => { ViewClick(); });
            ICSortByName = new RelayCommand(() => { SortByName(); });
            ICSortByDate = new RelayCommand(() => { SortByDate(); });
            ICThumbNailView = new RelayCommand(() => { ThumbNailView(); });
            ICIconView = new RelayCommand(() => { IconView(); });
            ICMoveToEnd = new RelayCommand(() => { MoveToEnd(); });
            ICInsertDownloadedDrawing = new RelayCommand(() => { InsertDownloadedDrawing(); });
            ICommandGotoContainingFolder = new RelayCommand(() => { GotoContainingFolder(); });
            ICommandDeleteDrawing = new RelayCommand(() => { DeleteDrawing(); });
            #endregion
            #region UI Language
            SortText = Utility.ConvertToSelectedLang("Sort", DFRApplication.thisApp.CurrentLanguage);
            ViewText = Utility.ConvertToSelectedLang("View", DFRApplication.thisApp.CurrentLanguage);
            ByNameText = "          " + Utility.ConvertToSelectedLang("By Name", DFRApplication.thisApp.CurrentLanguage);
            ByDownloadedDateText = "          " + Utility.ConvertToSelectedLang("By Downloaded Date", DFRApplication.thisApp.CurrentLanguage);
            ThumbnailText = "          " + Utility.ConvertToSelectedLang("Thumbnail", DFRApplication.thisApp.CurrentLanguage);
            SmallIconText = "          " + Utility.ConvertToSelectedLang("Small Icon", DFRApplication.thisApp.CurrentLanguage);
            InsertText = "          " + Utility.ConvertToSelectedLang("Insert", DFRApplication.thisApp.CurrentLanguage);
            GoToText = "          " + Utility.ConvertToSelectedLang("Go to containing folder", DFRApplication.thisApp.CurrentLanguage);
            DeleteText = "          " + Utility.ConvertToSelectedLang("Delete selected file", DFRApplication.thisApp.CurrentLanguage);
            // Subscribes to the handler's end-of-request event, so the browser snapshot can be
            // swapped back afterwards.
            Handler.WebView2RevitBrowserSwitchEnd += OnWebView2RevitBrowserSwitchEnd;
            #endregion
            #region refresh tooltip
            RefreshToolTip = Utility.ConvertToSelectedLang("Refresh", DFRApplication.thisApp.CurrentLanguage);
            #endregion
        }
        private void OnWebView2RevitBrowserSwitchEnd()
        {
            // Restores the live browsers only if MakeRequest swapped them out. Clearing the flag
            // first means a second end signal does nothing.
            if (IsWebView2RevitBrowserSwitchCallEnd)
            {
                IsWebView2RevitBrowserSwitchCallEnd = false;
                _mainPage.Browsers.Visibility = Visibility.Visible;
                _mainPage.BrowsersSwitch.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Set by the Show methods and null until the first of them runs; the list methods that
        /// dereference it depend on that having happened.
        /// </summary>
        ListBox _activeListBox;
        /// <summary>
        /// Grid size from UpdateOfItemsDisplayOnScreen, starting at 0 until a list box with a
        /// non-zero size has been measured.
        /// </summary>
        int maxItemColumn;
        int maxItemRow;
        /// <summary>
        /// Function handle after DWG Browser is Visible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DWGBrowser_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Serilog.Log.Information("DWGBrowser_IsVisibleChanged Start");
            try
            {
                // Both browser handlers compute the label from RevitBrowser alone: (RFA ...) while
                // it is visible and (DWG ...) otherwise, with Drawing Finder translated.
                _mainPage.Dispatcher.Invoke(() =>
                {
                    ActiveBrowserName = _mainPage.RevitBrowser.Visibility == Visibility.Visible ? $"(RFA {Utility.ConvertToSelectedLang("Drawing Finder", DFRApplication.thisApp.CurrentLanguage)})" : $"(DWG {Utility.ConvertToSelectedLang("Drawing Finder", DFRApplication.thisApp.CurrentLanguage)})";
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            finally
            {
                Serilog.Log.Information("DWGBrowser_IsVisibleChanged End");
            }
        }
        /// <summary>
        /// Function handle after Revit Browser is Visible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RevitBrowser_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Serilog.Log.Information("RevitBrowser_IsVisibleChanged Start");
            try
            {
                // Same label logic as the DWG handler, run synchronously on the page's dispatcher.
                _mainPage.Dispatcher.Invoke(() =>
                {
                    ActiveBrowserName = _mainPage.RevitBrowser.Visibility == Visibility.Visible ? $"(RFA {Utility.ConvertToSelectedLang("Drawing Finder", DFRApplication.thisApp.CurrentLanguage)})" : $"(DWG {Utility.ConvertToSelectedLang("Drawing Finder", DFRApplication.thisApp.CurrentLanguage)})";
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            finally
            {
                Serilog.Log.Information("RevitBrowser_IsVisibleChanged End");
            }
        }
    }
}
