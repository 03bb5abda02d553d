using PELBEDEX.DFR.Views;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ThumbnailGetter.Services;


namespace PELBEDEX.DFR.ViewModels
{
    /// <summary>
    /// View model for the settings dialog: download folders, hide options, and hidden shortcuts for
    /// the testing mode (Ctrl+A) and the import dialog (Ctrl+I).
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// The dialog is needed for the KeyUp subscription and for closing from COk and CCancel.
        /// </summary>
        private SettingView _view;
        private string _rfaDownloadedLocation = "";
        /// <summary>
        /// This English label is replaced in the constructor by its translation for the app's
        /// current language.
        /// </summary>
        public string RFADownloadedText { get; set; } = "Download Location for RFA";

        public string DWGDownloadedText { get; set; } = "Download Location for DWG";
        private string _dwgDownloadedLocation = "";

        /// <summary>
        /// Backing fields for the three hide options; they start false until the constructor copies
        /// them from Settings.
        /// </summary>
        private bool isHideDrawingFinder = false;
        private bool isUnhideDrawingFinder = false;
        private bool isKeepHideDrawingFinder = false;

        /// <summary>
        /// Icon paths are built from the application resources path when the object is created.
        /// </summary>
        public string SettingIcon { get; set; } =  $"{FileUtility.GetApplicationResourcesPath()}/Icons/settings.png";

        public string FolderIcon { get; set; } = $"{FileUtility.GetApplicationResourcesPath()}/Icons/Folder_yellow_icon24.png";

        public SettingsViewModel(SettingView view)
        {
            _view = view;

            // Setup UI
            RFADownloadedLocation = Settings.RFADownloadedFolder;
            DWGDownloadedLocation = Settings.DWGDownloadedFolder;
            IsHideDrawingFinder = Settings.IsHideDrawingFinder;
            IsKeepHideDrawingFinder = Settings.IsKeepHideDrawingFinderAfterPlacing;
            // The two radio options are set as exact opposites from one setting.
            IsUnhideDrawingFinder = !Settings.IsKeepHideDrawingFinderAfterPlacing;

            // Each key release on the dialog goes to _view_KeyUp, which handles Ctrl+A and Ctrl+I.
            _view.KeyUp += _view_KeyUp;
            // Setup Command 
            ICRFABrowserFolder = new RelayCommand(() => { CRFABrowserFolder(); });

            ICDWGBrowserFolder = new RelayCommand(() => { CDWGBrowserFolder(); });

            ICSetDefault = new RelayCommand(() => { CSetDefault(); });

            ICOk = new RelayCommand(() => { COk(); });

            ICCancel = new RelayCommand(() => { CCancel(); });

            // The label texts are translated only once, so a language change made while the dialog
            // is open does not reach these labels.
            RFADownloadedText = Utility.ConvertToSelectedLang(RFADownloadedText, DFRApplication.thisApp.CurrentLanguage);

            DWGDownloadedText = Utility.ConvertToSelectedLang(DWGDownloadedText, DFRApplication.thisApp.CurrentLanguage);

            SettingTitle = Utility.ConvertToSelectedLang("Settings", DFRApplication.thisApp.CurrentLanguage);
            ButtonDefault = Utility.ConvertToSelectedLang("Default", DFRApplication.thisApp.CurrentLanguage);
            ButtonCancel = Utility.ConvertToSelectedLang("Cancel", DFRApplication.thisApp.CurrentLanguage);
        }

        private void _view_KeyUp(object sender, KeyEventArgs e)
        {
            // Keyboard.Modifiers must equal Control exactly, so Ctrl+Shift+A or Ctrl+Alt+A does
            // not match.
            if (Keyboard.Modifiers == ModifierKeys.Control
                && e.Key == Key.A)
            {

                var switchModeView = new SwitchModeView();
                // Only a true result updates the finder; false or null leaves it as it was.
                bool? result = switchModeView.ShowDialog();

                if (result == true)
                {
                    // The view's DataContext must be a DrawingFinderVM, because a direct cast of
                    // any other type throws here and nothing in this handler catches it.
                    var drawingFinderVM = (DrawingFinderVM)((FrameworkElement)DFRApplication.thisApp.DrawingFinderView).DataContext;

                    drawingFinderVM.RevitBrowserAddress = Settings.RevitLink;

                    // Settings are read again after the dialog closes, so the finder shows the
                    // mode and link that the dialog left in Settings.
                    drawingFinderVM.BrowserMode = Settings.IsTestingMode ? "Testing Mode" : "";
                }

            }
            else if(Keyboard.Modifiers == ModifierKeys.Control
                && e.Key == Key.I)
            {
                // The result of the import dialog is ignored.
                var importFilterView = new ImportLanguageFilterView();

                importFilterView.ShowDialog();

            }
        }

        /// <summary>
        /// The setter raises change notification, so rewrites made by COk, CSetDefault and the
        /// browse commands show in the bound text box.
        /// </summary>
        public string RFADownloadedLocation
        {
            get { return _rfaDownloadedLocation; }
            set
            {
                _rfaDownloadedLocation = value;
                OnPropertyChanged("RFADownloadedLocation");
            }
        }
        public string DWGDownloadedLocation
        {
            get { return _dwgDownloadedLocation; }
            set
            {
                _dwgDownloadedLocation = value;
                OnPropertyChanged("DWGDownloadedLocation");
            }
        }

        /// <summary>
        /// These are set once in the constructor and raise no notification.
        /// </summary>
        public string SettingTitle { get; set; }
        public string ButtonDefault { get; set; }
        public string ButtonCancel { get; set; }

        /// <summary>
        /// The woven setters raise the change notification, so a code change after binding, such as
        /// in CSetDefault, is shown in the view.
        /// </summary>
        public bool IsHideDrawingFinder
        {
            get { return isHideDrawingFinder; }
            set
            {
                isHideDrawingFinder = value;
            }
        }

        public bool IsUnhideDrawingFinder
        {
            get { return isUnhideDrawingFinder; }
            set
            {
                isUnhideDrawingFinder = value;
            }
        }
        public bool IsKeepHideDrawingFinder
        {
            get { return isKeepHideDrawingFinder; }
            set
            {
                isKeepHideDrawingFinder = value;
            }
        }

        /// <summary>
        /// All five commands are created in the constructor and call the private methods below.
        /// </summary>
        public ICommand ICRFABrowserFolder { get; set; }
        public ICommand ICDWGBrowserFolder { get; set; }
        public ICommand ICSetDefault { get; set; }

        public ICommand ICOk { get; set; }

        public ICommand ICCancel { get; set; }

        /// <summary>
        /// Path.GetPathRoot gives "D:\" for "D:\Data", an empty string for a relative "Data" and
        /// null for null. Any of these without a root, or any exception, returns false.
        /// </summary>
        private bool IsRootFolderValid(string path)
        {
            try
            {
                return !string.IsNullOrEmpty(Path.GetPathRoot(path));
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The path must be longer than the 9 characters of "\Drawings" and end with it, compared
        /// case-sensitively. "C:\Drawings" (11 chars) passes, "\Drawings" alone and "C:\drawings"
        /// fail. A null path throws, is logged and gives false.
        /// </summary>
        private bool IsUserInputValidPath(string path)
        {
            try
            {
                // Check Valid of input
                if (path.Length <= 9 || !(path.Substring(path.Length - 9, 9) == "\\Drawings"))
                {
                    return false;
                }

                return true;
            }
            catch(Exception ex) 
            {
                Serilog.Log.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Trace: "D" has no ":\" and no trailing ":", so it becomes "D:", then "D:\", then
        /// "D:\Drawings". "D:\Files" gets only the backslash and becomes "D:\Files\Drawings". An
        /// empty input makes Substring throw, so the result is an empty string.
        /// </summary>
        private string CompleteDownloadedFolderPath(string input)
        {
            try
            {
                // Check if the input contains ":\" do not complete the path and  the path is not C:\
                if (!input.Contains(":\\") && !(input.Substring(input.Length - 1, 1) == ":"))
                {
                    input = input + ":";
                }

                // Check if the input path dose not contains ":\" then add "\" at the end of input path
                if (!(input.Substring(input.Length - 1, 1) ==  @"\"))
                {
                    input = input + @"\";
                }

                // Combine the path of Drawings and return back
                return Path.Combine(input, "Drawings");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Validates both folders first and collects every error into one message. An
        /// invalid-ending path is replaced by its completed form and the dialog stays open, so the
        /// user sees the correction before confirming.
        /// </summary>
        private void COk()
        {
            try
            {
                // Validate local path
                bool fineRun = true;
                string message = string.Empty;
                // Else-if means the ending is checked only when the root is valid, so each folder
                // adds at most one error line.
                if (!IsRootFolderValid(RFADownloadedLocation))
                {
                    message = message + "The input RFA folder Is Not Valid";
                    fineRun = false;
                }
                else if (!IsUserInputValidPath(RFADownloadedLocation))
                {
                    message = message + "The input RFA folder must be \\Drawings at the End";
                    // The completed path ends with "\Drawings", so it passes on the next click of
                    // OK.
                    RFADownloadedLocation = CompleteDownloadedFolderPath(RFADownloadedLocation);
                    fineRun = false;
                }
                if (!IsRootFolderValid(DWGDownloadedLocation))
                {
                    // A newline goes in only when the RFA part already wrote a message, so the
                    // joined text never starts with a blank line.
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += "\n";
                    }
                    message = message + "The input DWG folder Is Not Valid";
                    fineRun = false;
                }
                else if (!IsUserInputValidPath(DWGDownloadedLocation))
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += "\n";
                    }
                    message = message + "The input DWG folder must be \\Drawings at the End";
                    DWGDownloadedLocation = CompleteDownloadedFolderPath(DWGDownloadedLocation);
                    fineRun = false;
                }
                // Returning here leaves the dialog open and writes nothing to Settings.
                if (!fineRun)
                {
                    MessageBox.Show(message, "Error");
                    return;
                }

                // Check and create local downloaded folders
                if (!Directory.Exists(RFADownloadedLocation))
                {
                    Directory.CreateDirectory(RFADownloadedLocation);
                }

                if (!Directory.Exists(DWGDownloadedLocation))
                {
                    Directory.CreateDirectory(DWGDownloadedLocation);
                }

                // Update settings
                Settings.IsHideDrawingFinder = IsHideDrawingFinder;
                Settings.IsKeepHideDrawingFinderAfterPlacing = IsKeepHideDrawingFinder;

                // The downloaded-file watchers are rebuilt only when a folder changed; hide
                // settings are saved regardless.
                if (Settings.RFADownloadedFolder != RFADownloadedLocation
                    || Settings.DWGDownloadedFolder != DWGDownloadedLocation)
                {
                    Settings.RFADownloadedFolder = RFADownloadedLocation;
                    Settings.DWGDownloadedFolder = DWGDownloadedLocation;
                    
                    // Runs on the page's dispatcher because the collections are bound to its UI.
                    DrawingFinderPage.Main.Dispatcher.
                        Invoke(() =>
                        {
                            // If the page's DataContext is not a DrawingFinderVM, the new folders
                            // are saved but nothing is disposed or reloaded.
                            var vm = DrawingFinderPage.Main.DataContext as DrawingFinderVM;
                            if (vm != null)
                            {
                                if (vm.Downloaded3DRFAFolder != null)
                                {
                                    // Each watcher is disposed and its list cleared before the
                                    // visible tab is reloaded from the new folder.
                                    vm.Downloaded3DRFAFolder.Dispose();
                                    vm.Downloaded3DRFAFilesItemSource = new ObservableCollection<DownloadedFile>();
                                    vm.Downloaded3DRFAFolder = null;
                                }

                                if (vm.Downloaded2DRFAFolder != null)
                                {
                                    vm.Downloaded2DRFAFolder.Dispose();
                                    vm.Downloaded2DRFAFilesItemSource = new ObservableCollection<DownloadedFile>();
                                    vm.Downloaded2DRFAFolder = null;
                                }
                                
                                if (vm.DWGDownloadedFolder != null) 
                                {
                                    vm.DWGDownloadedFolder.Dispose();
                                    vm.Downloaded2DDWGFilesItemSource = new ObservableCollection<DownloadedFile>();
                                    vm.DWGDownloadedFolder = null;
                                }
                                
                                // The tabs are checked in the order 3D RFA, 2D RFA, DWG, and only
                                // the first visible one is reloaded. With none visible, all
                                // watchers stay null.
                                if(vm.Downloaded3DRFAFolderVisibility == Visibility.Visible)
                                {
                                    vm.Show3DRFADownloadedDrawings(true);
                                }
                                else if (vm.Downloaded2DRFAFolderVisibility == Visibility.Visible)
                                {
                                    vm.Show2DRFADownloadedDrawings(true);
                                }
                                else if (vm.Downloaded2DDWGFolderVisibility == Visibility.Visible)
                                {
                                    vm.ShowDWGDownloadedDrawings(true);
                                }
                            }  
                            
                        });

                }
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                MessageBox.Show(ex.Message, "Error");
                return;
            }
            // This is reached only on the success path, since every error path above returns
            // first.
            _view.Close();
        }

        /// <summary>
        /// Only the RFA default folder is created here; the DWG one is created in COk if missing.
        /// </summary>
        private void CSetDefault()
        {
            // This is set before the try so it holds even if creating the folder fails. The other
            // option fields change only on success.
            IsHideDrawingFinder = true;
            try
            {
                // If creation fails, the error is only logged and both locations keep their
                // current text.
                Directory.CreateDirectory(Settings.DefaultRFADownloadedFolder);
                RFADownloadedLocation = Settings.DefaultRFADownloadedFolder;
                DWGDownloadedLocation = Settings.DefaultDWGDownloadedFolder;
                IsHideDrawingFinder = true;
                IsKeepHideDrawingFinder = true;
            }
            catch(Exception ex) 
            {
                Serilog.Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Nothing is written to Settings, so every edit in the dialog is dropped.
        /// </summary>
        private void CCancel()
        {
            _view.Close();
        }

        private void CRFABrowserFolder()
        {
            try
            {
                // The current location is passed as the starting folder, and a null result leaves
                // the location unchanged.
                string path = FileUtility.BrowserForAFolder(RFADownloadedLocation);
                if (path != null)
                {
                    // "Drawings" is appended so the result passes IsUserInputValidPath.
                    RFADownloadedLocation = Path.Combine(path, "Drawings");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Unlike the RFA browse command, this one creates the chosen DWG folder at once, before OK
        /// is pressed.
        /// </summary>
        private void CDWGBrowserFolder()
        {
            try
            {
                string path = FileUtility.BrowserForAFolder(DWGDownloadedLocation);
                if (path != null)
                {
                    // "Drawings" is appended so the result passes IsUserInputValidPath in COk.
                    DWGDownloadedLocation = Path.Combine(path, "Drawings");
                    if (!Directory.Exists(DWGDownloadedLocation))
                    {
                        Directory.CreateDirectory(DWGDownloadedLocation);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
        }

    }
}
