using System.ComponentModel;


namespace PELBEDEX.DFR.ChangeNames
{
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PropertyChanged.Fody", "3.2.8.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal static class PropertyChangeArgs
    {
        internal static readonly PropertyChangedEventArgs AboutTitle = new PropertyChangedEventArgs("AboutTitle");
        internal static readonly PropertyChangedEventArgs ActiveBrowserName = new PropertyChangedEventArgs("ActiveBrowserName");
        internal static readonly PropertyChangedEventArgs AppIconImageSource = new PropertyChangedEventArgs("AppIconImageSource");
        internal static readonly PropertyChangedEventArgs BrowserMode = new PropertyChangedEventArgs("BrowserMode");
        internal static readonly PropertyChangedEventArgs Button2DRFABackGroundBrush = new PropertyChangedEventArgs("Button2DRFABackGroundBrush");
        internal static readonly PropertyChangedEventArgs Button3DRFABackGroundBrush = new PropertyChangedEventArgs("Button3DRFABackGroundBrush");
        internal static readonly PropertyChangedEventArgs ButtonCancel = new PropertyChangedEventArgs("ButtonCancel");
        internal static readonly PropertyChangedEventArgs ButtonDefault = new PropertyChangedEventArgs("ButtonDefault");
        internal static readonly PropertyChangedEventArgs ButtonDWGBackGroundBrush = new PropertyChangedEventArgs("ButtonDWGBackGroundBrush");
        internal static readonly PropertyChangedEventArgs ByDownloadedDateText = new PropertyChangedEventArgs("ByDownloadedDateText");
        internal static readonly PropertyChangedEventArgs ByNameText = new PropertyChangedEventArgs("ByNameText");
        internal static readonly PropertyChangedEventArgs CheckForUpdate = new PropertyChangedEventArgs("CheckForUpdate");
        internal static readonly PropertyChangedEventArgs DeleteDrawingVisibility = new PropertyChangedEventArgs("DeleteDrawingVisibility");
        internal static readonly PropertyChangedEventArgs DeleteText = new PropertyChangedEventArgs("DeleteText");
        internal static readonly PropertyChangedEventArgs DFRLogo = new PropertyChangedEventArgs("DFRLogo");
        internal static readonly PropertyChangedEventArgs Downloaded2DDWGFilesItemSource = new PropertyChangedEventArgs("Downloaded2DDWGFilesItemSource");
        internal static readonly PropertyChangedEventArgs Downloaded2DDWGFolderVisibility = new PropertyChangedEventArgs("Downloaded2DDWGFolderVisibility");
        internal static readonly PropertyChangedEventArgs Downloaded2DRFAFilesItemSource = new PropertyChangedEventArgs("Downloaded2DRFAFilesItemSource");
        internal static readonly PropertyChangedEventArgs Downloaded2DRFAFolder = new PropertyChangedEventArgs("Downloaded2DRFAFolder");
        internal static readonly PropertyChangedEventArgs Downloaded2DRFAFolderVisibility = new PropertyChangedEventArgs("Downloaded2DRFAFolderVisibility");
        internal static readonly PropertyChangedEventArgs Downloaded3DRFAFilesItemSource = new PropertyChangedEventArgs("Downloaded3DRFAFilesItemSource");
        internal static readonly PropertyChangedEventArgs Downloaded3DRFAFolder = new PropertyChangedEventArgs("Downloaded3DRFAFolder");
        internal static readonly PropertyChangedEventArgs Downloaded3DRFAFolderVisibility = new PropertyChangedEventArgs("Downloaded3DRFAFolderVisibility");
        internal static readonly PropertyChangedEventArgs DWGBrowserAddress = new PropertyChangedEventArgs("DWGBrowserAddress");
        internal static readonly PropertyChangedEventArgs DWGDownloadedFolder = new PropertyChangedEventArgs("DWGDownloadedFolder");
        internal static readonly PropertyChangedEventArgs DWGDownloadedLocation = new PropertyChangedEventArgs("DWGDownloadedLocation");
        internal static readonly PropertyChangedEventArgs DWGDownloadedText = new PropertyChangedEventArgs("DWGDownloadedText");
        internal static readonly PropertyChangedEventArgs FolderIcon = new PropertyChangedEventArgs("FolderIcon");
        internal static readonly PropertyChangedEventArgs GotoContainingFolderVisibility = new PropertyChangedEventArgs("GotoContainingFolderVisibility");
        internal static readonly PropertyChangedEventArgs GoToText = new PropertyChangedEventArgs("GoToText");
        internal static readonly PropertyChangedEventArgs ICBrowserImportLocation = new PropertyChangedEventArgs("ICBrowserImportLocation");
        internal static readonly PropertyChangedEventArgs ICCancel = new PropertyChangedEventArgs("ICCancel");
        internal static readonly PropertyChangedEventArgs ICCheckForUpdate = new PropertyChangedEventArgs("ICCheckForUpdate");
        internal static readonly PropertyChangedEventArgs ICDWGBrowserFolder = new PropertyChangedEventArgs("ICDWGBrowserFolder");
        internal static readonly PropertyChangedEventArgs ICExportToExcel = new PropertyChangedEventArgs("ICExportToExcel");
        internal static readonly PropertyChangedEventArgs ICGotoWebLink = new PropertyChangedEventArgs("ICGotoWebLink");
        internal static readonly PropertyChangedEventArgs ICIconView = new PropertyChangedEventArgs("ICIconView");
        internal static readonly PropertyChangedEventArgs ICInsertDownloadedDrawing = new PropertyChangedEventArgs("ICInsertDownloadedDrawing");
        internal static readonly PropertyChangedEventArgs ICMoveToEnd = new PropertyChangedEventArgs("ICMoveToEnd");
        internal static readonly PropertyChangedEventArgs ICOk = new PropertyChangedEventArgs("ICOk");
        internal static readonly PropertyChangedEventArgs ICommandDeleteDrawing = new PropertyChangedEventArgs("ICommandDeleteDrawing");
        internal static readonly PropertyChangedEventArgs ICommandGotoContainingFolder = new PropertyChangedEventArgs("ICommandGotoContainingFolder");
        internal static readonly PropertyChangedEventArgs IconVisibility = new PropertyChangedEventArgs("IconVisibility");
        internal static readonly PropertyChangedEventArgs ICRefreshBrowser = new PropertyChangedEventArgs("ICRefreshBrowser");
        internal static readonly PropertyChangedEventArgs ICRefreshDrawingList = new PropertyChangedEventArgs("ICRefreshDrawingList");
        internal static readonly PropertyChangedEventArgs ICRFABrowserFolder = new PropertyChangedEventArgs("ICRFABrowserFolder");
        internal static readonly PropertyChangedEventArgs ICSetDefault = new PropertyChangedEventArgs("ICSetDefault");
        internal static readonly PropertyChangedEventArgs ICShow2DRFADownloadedDrawings = new PropertyChangedEventArgs("ICShow2DRFADownloadedDrawings");
        internal static readonly PropertyChangedEventArgs ICShow3DRFADownloadedDrawings = new PropertyChangedEventArgs("ICShow3DRFADownloadedDrawings");
        internal static readonly PropertyChangedEventArgs ICShowDWGDownloadedDrawings = new PropertyChangedEventArgs("ICShowDWGDownloadedDrawings");
        internal static readonly PropertyChangedEventArgs ICSort = new PropertyChangedEventArgs("ICSort");
        internal static readonly PropertyChangedEventArgs ICSortByDate = new PropertyChangedEventArgs("ICSortByDate");
        internal static readonly PropertyChangedEventArgs ICSortByName = new PropertyChangedEventArgs("ICSortByName");
        internal static readonly PropertyChangedEventArgs ICThumbNailView = new PropertyChangedEventArgs("ICThumbNailView");
        internal static readonly PropertyChangedEventArgs ICView = new PropertyChangedEventArgs("ICView");
        internal static readonly PropertyChangedEventArgs ImportLocation = new PropertyChangedEventArgs("ImportLocation");
        internal static readonly PropertyChangedEventArgs InfoContentText = new PropertyChangedEventArgs("InfoContentText");
        internal static readonly PropertyChangedEventArgs InsertDownloadedDrawingVisibility = new PropertyChangedEventArgs("InsertDownloadedDrawingVisibility");
        internal static readonly PropertyChangedEventArgs InsertText = new PropertyChangedEventArgs("InsertText");
        internal static readonly PropertyChangedEventArgs IsDefault = new PropertyChangedEventArgs("IsDefault");
        internal static readonly PropertyChangedEventArgs IsHideDrawingFinder = new PropertyChangedEventArgs("IsHideDrawingFinder");
        internal static readonly PropertyChangedEventArgs IsKeepHideDrawingFinder = new PropertyChangedEventArgs("IsKeepHideDrawingFinder");
        internal static readonly PropertyChangedEventArgs IsTesting = new PropertyChangedEventArgs("IsTesting");
        internal static readonly PropertyChangedEventArgs IsUnhideDrawingFinder = new PropertyChangedEventArgs("IsUnhideDrawingFinder");
        internal static readonly PropertyChangedEventArgs IsWebView2RevitBrowserSwitchCallEnd = new PropertyChangedEventArgs("IsWebView2RevitBrowserSwitchCallEnd");
        internal static readonly PropertyChangedEventArgs LoadedDrawingStatus = new PropertyChangedEventArgs("LoadedDrawingStatus");
        internal static readonly PropertyChangedEventArgs LoadingStatus = new PropertyChangedEventArgs("LoadingStatus");
        internal static readonly PropertyChangedEventArgs RefreshToolTip = new PropertyChangedEventArgs("RefreshToolTip");
        internal static readonly PropertyChangedEventArgs RevitBrowserAddress = new PropertyChangedEventArgs("RevitBrowserAddress");
        internal static readonly PropertyChangedEventArgs RFADownloadedLocation = new PropertyChangedEventArgs("RFADownloadedLocation");
        internal static readonly PropertyChangedEventArgs RFADownloadedText = new PropertyChangedEventArgs("RFADownloadedText");
        internal static readonly PropertyChangedEventArgs SettingIcon = new PropertyChangedEventArgs("SettingIcon");
        internal static readonly PropertyChangedEventArgs SettingTitle = new PropertyChangedEventArgs("SettingTitle");
        internal static readonly PropertyChangedEventArgs SmallIconText = new PropertyChangedEventArgs("SmallIconText");
        internal static readonly PropertyChangedEventArgs SortText = new PropertyChangedEventArgs("SortText");
        internal static readonly PropertyChangedEventArgs TestLink = new PropertyChangedEventArgs("TestLink");
        internal static readonly PropertyChangedEventArgs ThumbnailText = new PropertyChangedEventArgs("ThumbnailText");
        internal static readonly PropertyChangedEventArgs ThumbnailVisibility = new PropertyChangedEventArgs("ThumbnailVisibility");
        internal static readonly PropertyChangedEventArgs ViewText = new PropertyChangedEventArgs("ViewText");
        internal static readonly PropertyChangedEventArgs WindowIcon = new PropertyChangedEventArgs("WindowIcon");
    }
}
