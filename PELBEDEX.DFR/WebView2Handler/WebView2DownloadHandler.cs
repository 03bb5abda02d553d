using Microsoft.Web.WebView2.Core;
using Serilog;
using System;
using System.IO;

namespace PELBEDEX.DFR.WebView2Handler
{
    /// <summary>
    /// Takes over the browsers' downloads: each file is saved at
    /// FileUtility.GetDownloadedFilePath without the browser's own download UI, and its start,
    /// progress and end are raised to the view model.
    /// </summary>
    public class WebView2DownloadHandler
    {
        public event EventHandler<CoreWebView2DownloadOperation> OnBeforeDownloadFired;

        public event EventHandler<CoreWebView2DownloadOperation> OnDownloadBytesReceived;

        /// <summary>
        /// Raised once the download has ended, completed or interrupted.
        /// </summary>
        public event EventHandler<CoreWebView2DownloadOperation> OnDownloadCompleted;

        /// <summary>
        /// Handles a browser's CoreWebView2.DownloadStarting.
        /// </summary>
        public void CoreWebView2_DownloadStarting(object sender, CoreWebView2DownloadStartingEventArgs e)
        {
            try
            {
                e.ResultFilePath = FileUtility.GetDownloadedFilePath(Path.GetFileName(e.ResultFilePath));
                e.Handled = true;
                CoreWebView2DownloadOperation operation = e.DownloadOperation;
                operation.BytesReceivedChanged += (o, args) => OnDownloadBytesReceived?.Invoke(this, operation);
                operation.StateChanged += (o, args) =>
                {
                    if (operation.State != CoreWebView2DownloadState.InProgress)
                    {
                        OnDownloadCompleted?.Invoke(this, operation);
                    }
                };
                OnBeforeDownloadFired?.Invoke(this, operation);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "CoreWebView2_DownloadStarting");
            }
        }

        /// <summary>
        /// The name the download is saved under.
        /// </summary>
        public string GetSuggestedFileName(CoreWebView2DownloadOperation operation)
        {
            return Path.GetFileName(operation.ResultFilePath);
        }
    }
}
