/*
 * Wraps a model histogram for display by creating one BinViewModel per bin, in the order the bins
 * were built, and exposing them in an observable collection.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;
using JetBrains.Annotations;
using Welsaro.Components.Histogram.Model;
using Welsaro.Components.MVVM;
using Welsaro.Components.MVVM.Classes;

namespace Welsaro.Components.Histogram.ViewModel
{
    public class HistogramViewModel : ViewModelBase
    {
        [UsedImplicitly] private Welsaro.Components.Histogram.Model.Histogram _histogram;

        [UsedImplicitly]
        public HistogramViewModel(Welsaro.Components.Histogram.Model.Histogram histogram, Dispatcher dispatcher)
        {
            _histogram = histogram;
            // The collection is filled only here, because the histogram's bin list is fixed after
            // construction. Later updates arrive through each bin's percentage event instead of
            // collection changes.
            BinViewModels = new ObservableCollection<BinViewModel>();
            foreach (var bin in _histogram.Bins)
            {
                // Each bin's lower edge is used as its X value, so the bin [5,10) is plotted at 5.
                BinViewModel binVM = new BinViewModel(bin, dispatcher, bin.Minimum);
                BinViewModels.Add(binVM);
            }
        }

        public ObservableCollection<BinViewModel> BinViewModels { get; private set; }
    }
}
