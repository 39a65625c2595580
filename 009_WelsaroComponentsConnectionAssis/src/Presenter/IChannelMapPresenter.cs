/*
 * Contract for a presenter that exposes the channel map view and the session model, and accepts a
 * chosen directory.
 */
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.View;

namespace Welsaro.Components.ConnectionAssistant.Presenter
{
    public interface IChannelMapPresenter
    {
        IChannelMapView View { get; }

        ConnectionAssistantSession Model { get; }

        void UpdateSelectedDirectory(DirectoryListing selectedDirectory);
    }
}
