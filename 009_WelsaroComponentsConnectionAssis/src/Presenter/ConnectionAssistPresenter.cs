/*
 * Wires a connection-assist view to a session and creates a ChannelMapPresenter on the view's
 * channel-map sub-view, so both presenters share one session. ShowAudioServerSetup runs the
 * supplied setup callback and copies the result's URL and credentials into the session only when
 * the result is valid.
 */
using System;
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.View;

namespace Welsaro.Components.ConnectionAssistant.Presenter
{
    public class ConnectionAssistPresenter : IConnectionAssistPresenter
    {
        private Func<AudioServerInfoDeprecated> _audioServerSetupCallback;
        private IChannelMapPresenter _channelMapPresenter;
        private ConnectionAssistantSession _model;
        private IConnectionAssistView _view;
        public ConnectionAssistPresenter(ConnectionAssistantSession model, IConnectionAssistView view, Func<AudioServerInfoDeprecated> audioServerSetupCallback)
        {
            _model = model;
            _view = view;
            _view.SetPresenter(this);
            _audioServerSetupCallback = audioServerSetupCallback;

            _channelMapPresenter = new ChannelMapPresenter(_model, _view.ChannelMapView);
        }

        public bool ShowAudioServerSetup()
        {
            AudioServerInfoDeprecated result = _audioServerSetupCallback.Invoke();
            // The result is dereferenced without a check, so the callback must not return null. An
            // invalid result leaves the session untouched and returns false.
            if (result.IsValid)
            {
                _model.UpdateAudioServer(result.URL, result.Username, result.Password);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
