/*
 * Adds values to a Histogram and checks the bin percentages, the view model's bins and change
 * notifications, the UpdateRequired count, and Clear.
 */
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Histogram.Model;
using Welsaro.Components.Histogram.ViewModel;
using Xunit;

namespace Welsaro.Tests.Histogram
{
    public class HistogramTests
    {
        [Fact]
        public void AddedValuesGiveEachBinItsShareAndClearResetsThem()
        {
            var histogram = new Welsaro.Components.Histogram.Model.Histogram(0, 10, 5, "delay");
            var viewModel = new HistogramViewModel(histogram, null);
            var changed = new List<string>();
            viewModel.BinViewModels[0].PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            int updates = 0;
            histogram.UpdateRequired += (s, e) => updates++;

            // Bins [0,5), [5,10), [10,15): a value equal to a bin's Maximum belongs to the next bin.
            histogram.AddValues(new float[] { 1, 4, 5 });
            histogram.AddValue(10);

            Assert.Equal(new[] { 0f, 5f, 10f }, viewModel.BinViewModels.Select(b => b.MinValue));
            Assert.Equal(new[] { 50f, 25f, 25f }, histogram.Bins.Select(b => b.PercentOfValuesInRange));
            Assert.Equal(50.0, viewModel.BinViewModels[0].Percent);
            Assert.Contains("Percent", changed);
            // UpdateRequired fires once for the AddValues batch and once for AddValue, so a batch
            // raises it once and not once per value.
            Assert.Equal(2, updates);

            histogram.Clear();
            Assert.All(histogram.Bins, b => Assert.Equal(0f, b.PercentOfValuesInRange));
            Assert.All(histogram.Bins, b => Assert.Empty(b.ValuesInRange));
        }
    }
}
