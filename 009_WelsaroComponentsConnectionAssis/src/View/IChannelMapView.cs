/*
 * Contract for a view that shows downloaded directory listings. It displays the dialed and
 * dialing-from numbers, reports errors and toggles a downloading form. It also exposes an
 * AutoResetEvent as a wait handle for directory downloads.
 */
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.Presenter;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Welsaro.Components.ConnectionAssistant.View
{
    public interface IChannelMapView
    {
        AutoResetEvent DownloadDirectoryWaitHandle { get; }
        void PopulateDirectories(IList<DirectoryListing> directories);
        void SetPresenter(IChannelMapPresenter presenter);

        void SetNumberDialed(String numberDialed);
        void SetNumberDialingFrom(String numberDialingFrom);
        void UpdateSelectedDirectory(DirectoryListing selectedDirectory);
        void ShowErrorMessage(String errorMessage);
        void ShowDownloadingDirectoryForm(bool show);
    }
}
