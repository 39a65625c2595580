/*
 * Tests RetryWithBackoffStrategy. Observable.Defer runs its factory on each subscription, so
 * attempts counts how many times the operator subscribed, and a zero backoff keeps the tests fast.
 */
using System;
using System.Reactive.Linq;
using Miroria.Extensions.ReactiveExtensions;
using Xunit;

namespace Welsaro.Tests.Extensions
{
    public class RetryWithBackoffStrategyTests
    {
        [Fact]
        public void RetriesUntilTheSourceSucceeds()
        {
            var attempts = 0;
            // Attempts 1 and 2 throw and attempt 3 yields 42, so the operator must resubscribe
            // twice within its limit of 5.
            var source = Observable.Defer(() => ++attempts < 3 ? Observable.Throw<int>(new TimeoutException()) : Observable.Return(42));

            Assert.Equal(42, source.RetryWithBackoffStrategy(5, _ => TimeSpan.Zero).Wait());
            Assert.Equal(3, attempts);
        }

        [Fact]
        public void GivesUpAfterRetryCountAttempts()
        {
            var attempts = 0;
            var source = Observable.Defer(() => { attempts++; return Observable.Throw<int>(new TimeoutException()); });

            // A count of 4 means four subscriptions in all, not four retries after the first, and
            // Wait rethrows the last error.
            Assert.Throws<TimeoutException>(() => source.RetryWithBackoffStrategy(4, _ => TimeSpan.Zero).Wait());
            Assert.Equal(4, attempts);
        }

        [Fact]
        public void AnErrorNotToRetryEndsAtOnce()
        {
            var attempts = 0;
            var source = Observable.Defer(() => { attempts++; return Observable.Throw<int>(new ArgumentNullException()); });

            // The predicate returns false for ArgumentNullException, so that error passes through
            // after a single attempt.
            Assert.Throws<ArgumentNullException>(() =>
                source.RetryWithBackoffStrategy(4, _ => TimeSpan.Zero, e => !(e is ArgumentNullException)).Wait());
            Assert.Equal(1, attempts);
        }
    }
}
