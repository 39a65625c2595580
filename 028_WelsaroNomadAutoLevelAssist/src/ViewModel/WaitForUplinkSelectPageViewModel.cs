/*
 * Wizard page where the user decides whether to run the uplink check. The choice is copied from
 * the session on construction and written back in ApplyChanges, and it picks the next page: the
 * uplink check page or the main page.
 */
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class WaitForUplinkSelectPageViewModel : WizardPageViewModelBase
    {
        #region Constructors

        public WaitForUplinkSelectPageViewModel(AutoLevelAssistSession session)
            : base(session)
        {
            DisplayName = "Uplink Check";
            CheckForUplink = Session.CheckForUplink;

            CanShowNextPage = true;
            CanShowPreviousPage = true;
        }

        #endregion Constructors

        #region Public Properties

        private bool _checkForUplink;
        public bool CheckForUplink
        {
            get
            {
                return _checkForUplink;
            }

            set
            {
                _checkForUplink = value;
                OnPropertyChanged("CheckForUplink");
            }
        }
        
        #endregion Public Properties

        #region Public Methods

        public override void ApplyChanges()
        {
            // The wizard calls ApplyChanges before GetNextPage, so the session already holds this
            // choice when the uplink check page reads it.
            Session.CheckForUplink = CheckForUplink;
        }

        public override WizardPageViewModelBase GetNextPage()
        {            
            if (CheckForUplink)
            {
                return new UplinkCheckPageViewModel(Session);
            }

            return new MainPageViewModel(Session);
        }

        public override WizardPageViewModelBase GetPreviousPage()
        {
            // Back always leads to the channel setup page.
            return new ChannelSetupPageViewModel(Session);
        }

        #endregion Public Methods
    }
}
