/*
 * Wizard page with one result view model per session channel, the first one selected. ApplyChanges
 * asks each result to apply itself. Back returns to channel setup.
 */
using System.Collections.ObjectModel;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ResultsPageViewModel : WizardPageViewModelBase
    {
        public ResultsPageViewModel( AutoLevelAssistSession session )
            : base( session )
        {
            CanShowNextPage = true;
            CanShowPreviousPage = true;
            CreateResults();
        }

        #region Public Properties

        public ObservableCollection<ResultViewModel> ResultViewModels
        {
            get; private set;
        }

        public ResultViewModel SelectedResultViewModel
        {
            get; set;
        }

        #endregion // Public Properties

        private void CreateResults()
        {
            ResultViewModels = new ObservableCollection<ResultViewModel>();
            foreach ( var channel in Session.Channels )
            {
                ResultViewModels.Add( new ResultViewModel( channel ) );
            }
            // Needs at least one channel, otherwise indexing the empty collection throws.
            SelectedResultViewModel = ResultViewModels[0];
        }

        public override void ApplyChanges()
        {
            foreach ( var resultViewModel in ResultViewModels )
            {
                resultViewModel.ApplyChanges();
            }
        }

        public override WizardPageViewModelBase GetNextPage()
        {
            // Returns null, so there is no page after the results.
            return null;
        }

        public override WizardPageViewModelBase GetPreviousPage()
        {
            // Back skips the run and uplink pages and goes to channel setup.
            return new ChannelSetupPageViewModel( Session );
        }
    }
}
