/*
 * Checks the change detection in ObservableObject.SetProperty and RelayCommand's CanExecute, using
 * a minimal model.
 */
using System.Collections.Generic;
using Welsaro.Components.MVVM;
using Welsaro.Components.MVVM.Classes;
using Xunit;

namespace Welsaro.Tests.MVVM
{
    public class MvvmTests
    {
        private class Model : ObservableObject
        {
            private string _name;

            public bool SetName(string value)
            {
                return SetProperty(ref _name, value, "Name");
            }
        }

        [Fact]
        public void SetPropertyReportsNoChangeAndRaisesNothingForAnEqualValue()
        {
            var model = new Model();
            var raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            Assert.True(model.SetName("a"));
            // Setting the same value again returns false and raises no PropertyChanged, so raised
            // holds a single "Name".
            Assert.False(model.SetName("a"));
            Assert.Equal(new[] { "Name" }, raised);
        }

        [Fact]
        public void RelayCommandPredicateDecidesCanExecute()
        {
            // The predicate receives the CanExecute argument, so 1 passes and 0 fails.
            var command = new RelayCommand(p => { }, p => (int)p > 0);

            Assert.True(command.CanExecute(1));
            Assert.False(command.CanExecute(0));
        }
    }
}
