/*
 * Last page shown when a run fails, holding a ready-made message. Next is disabled and GetNextPage
 * returns null. Back goes to the uplink choice page so that the run can be repeated.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ErrorPageViewModel : WizardPageViewModelBase
    {
        public ErrorPageViewModel( AutoLevelAssistSession session, string errorMessage )
            : base( session )
        {
            ErrorMessage = errorMessage;
            // Nothing follows an error, so only Back is offered.
            CanShowNextPage = false;
            CanShowPreviousPage = true;
        }

        #region Public Properties

        public List<string> ErrorChannels
        {
            get; private set;
        }

        public string ErrorMessage
        {
            get; private set;
        }

        public ObservableCollection<string> ChannelViewModels
        {
            get; private set;
        }

        #endregion // Public Properties

        public override WizardPageViewModelBase GetNextPage()
        {
            return null;
        }

        /// <summary>
        /// Goes back to the uplink choice rather than straight to the run page, so the run starts
        /// again from that choice.
        /// </summary>
        public override WizardPageViewModelBase GetPreviousPage()
        {
            return new WaitForUplinkSelectPageViewModel( Session );
        }
    }
}
