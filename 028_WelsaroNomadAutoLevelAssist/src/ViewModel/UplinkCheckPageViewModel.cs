/*
 * Wizard page that runs the uplink check and moves on when the check finishes. Showing the page
 * creates the check on the session, subscribes to its Done event, builds a view model for each
 * channel and only then starts the check. GetNextPage goes to the main page on success, or
 * otherwise builds an error page that lists each failed channel. Going back unsubscribes and stops
 * the check.
 */
using Welsaro.Nomad.AutoLevelAssist.Model;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class UplinkCheckPageViewModel : WizardPageViewModelBase
    {
        public UplinkCheckPageViewModel(AutoLevelAssistSession session)
            : base(session)
        {
            if (!Session.CheckForUplink)
            {
                OnShowNextPage();
            }

            // Next stays disabled, so the way forward is the Done event once the check ends; Back
            // remains available.
            CanShowNextPage = false;
            CanShowPreviousPage = true;
        }

        #region Public Properties

        public ObservableCollection<UplinkCheckChannelViewModel> ChannelViewModels { get; private set; }

        #endregion Public Properties

        #region Public Methods

        public override void OnPageShown()
        {
            ChannelViewModels = new ObservableCollection<UplinkCheckChannelViewModel>();

            // The check must be created before subscribing and before Channels is read, and Done
            // is hooked before StartUplinkCheck so that a quick finish is not missed.
            Session.CreateUplinkCheck();
            Session.UplinkCheck.Done += OnUplinkCheckDone;

            foreach (var channel in Session.UplinkCheck.Channels)
            {
                ChannelViewModels.Add(new UplinkCheckChannelViewModel(channel));
            }

            Session.StartUplinkCheck();
        }

        public override void OnCloseRequested()
        {
            // Close can be requested before the page is shown, when no check has been created yet.
            if (Session.UplinkCheck != null)
            {
                Session.UplinkCheck.Stop(true);
            }
        }

        public override void ApplyChanges()
        {
            // Intentionally blank
        }

        #endregion Public Methods

        #region Private Methods

        private void OnUplinkCheckDone(object sender, EventArgs e)
        {
            // A Done raised after the user has navigated away is ignored, so it cannot advance
            // some other page.
            if (!IsCurrentPage)
            {
                return;
            }

            OnShowNextPage();
        }

        #endregion Private Methods

        #region Overrides
        
        public override WizardPageViewModelBase GetNextPage()
        {
            UplinkCheck check = Session.UplinkCheck;
            if (check.Status.Success)
            {
                return new MainPageViewModel(Session);
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Auto-Level Assist was unable to locate uplink files on the following channels:");
            stringBuilder.AppendLine();

            foreach (var channel in check.Status.ErrorChannels)
            {
                // Indexes are zero-based, so index 0 is listed as "Channel 1".
                stringBuilder.AppendFormat("\t Channel {0}", channel.LogicalChannelIndex + 1);
                stringBuilder.AppendLine();
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendLine();
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Please press the 'Back' button to run Auto-Level Assist again.");

            return new ErrorPageViewModel(Session, stringBuilder.ToString());
        }

        public override WizardPageViewModelBase GetPreviousPage()
        {
            Session.UplinkCheck.Done -= OnUplinkCheckDone;
            Session.StopUplinkCheck();

            return new WaitForUplinkSelectPageViewModel(Session);
        }

        #endregion Overrides
    }
}
