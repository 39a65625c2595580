/*
 * Contract for the top-level view, which exposes the channel map view and accepts its presenter.
 */
using Welsaro.Components.ConnectionAssistant.Presenter;

namespace Welsaro.Components.ConnectionAssistant.View
{
    public interface IConnectionAssistView
    {
        IChannelMapView ChannelMapView { get; }

        void SetPresenter(IConnectionAssistPresenter presenter);
    }
}
