/*
 * Exposes one model bin to a view with its edges, its percentage as a double and an X position
 * supplied by the caller. The bin's PercentageOfValuesChanged event is forwarded as a
 * property-change notification for Percent.
 */
using System;
using JetBrains.Annotations;
using System.Linq.Expressions;
using System.Windows.Threading;
using Welsaro.Components.Histogram.Model;
using Welsaro.Components.MVVM;

namespace Welsaro.Components.Histogram.ViewModel
{
    public class BinViewModel : ViewModelBase
    {
        [UsedImplicitly]
        private Welsaro.Components.Histogram.Model.Bin _bin;

        [UsedImplicitly]
        public BinViewModel(Welsaro.Components.Histogram.Model.Bin bin, Dispatcher dispatcher, float displayXValue) 
        {
            _bin = bin;
            this.DisplayXValue = displayXValue;
            _bin.PercentageOfValuesChanged += BinOnPercentageOfValuesChanged;
        }

        private void BinOnPercentageOfValuesChanged(object sender, EventArgs eventArgs)
        {
            // Percent has no backing field and reads the bin each time, so this notification is
            // how bindings learn of a new value.
            OnPropertyChanged(() => Percent);
        }

        public double Percent
        {
            get
            {
                return _bin.PercentOfValuesInRange;
            }
        }

       
        public float MinValue
        {
            get { return _bin.Minimum; }
        }

        public float MaxValue
        {
            get { return _bin.Maximum; }
        }

        /// <summary>
        /// Set once at construction; HistogramViewModel passes the bin's Minimum.
        /// </summary>
        public float DisplayXValue { get; private set; }      
    }
}
