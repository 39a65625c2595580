/*
 * Keeps a channel-map view in step with the session's selected directory. The constructor
 * subscribes to the session's SelectedDirectoryChanged event and registers itself with the view.
 * UpdateSelectedDirectory writes the view's choice back to the session. When the session raises
 * the event, the handler copies that directory's DNIS and ANI into the view.
 */
using System;
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.View;

namespace Welsaro.Components.ConnectionAssistant.Presenter
{
    public class ChannelMapPresenter : IChannelMapPresenter
    {
        public ChannelMapPresenter(ConnectionAssistantSession session, IChannelMapView view)
        {
            Model = session;
            Model.SelectedDirectoryChanged += OnSelectedDirectoryChanged;

            View = view;
            View.SetPresenter(this);
        }

        public void UpdateSelectedDirectory(DirectoryListing selectedDirectory)
        {
            Model.SelectedDirectory = selectedDirectory;
        }

        public IChannelMapView View { get; private set; }
        public ConnectionAssistantSession Model { get; private set; }

        private void OnSelectedDirectoryChanged(object sender, EventArgs e)
        {
            string numberDialed = string.Empty;
            string numberDialingFrom = string.Empty;
            // With no selection, both view fields are set to empty strings, so the previous
            // directory's numbers are cleared rather than left showing.
            if (null != Model.SelectedDirectory)
            {
                numberDialed = Model.SelectedDirectory.DNIS;
                numberDialingFrom = Model.SelectedDirectory.ANI;
            }
            View.SetNumberDialed(numberDialed);
            View.SetNumberDialingFrom(numberDialingFrom);
        }
    }
}
