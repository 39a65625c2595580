using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Miroria.Extensions.ReactiveExtensions
{
  public static class ObservableRetryExtensions
  {
    /// <summary>
    /// Subscribes to the source at most retryCount times in all. Attempt n (from 1) waits
    /// strategy(n) before it subscribes again. An error for which retryOnError gives false is
    /// passed on at once; after the last attempt the last error is passed on.
    /// </summary>
    public static IObservable<T> RetryWithBackoffStrategy<T>(this IObservable<T> source, int retryCount,
      Func<int, TimeSpan> strategy, Func<Exception, bool> retryOnError = null, IScheduler scheduler = null)
    {
      retryOnError = retryOnError ?? (e => true);
      scheduler = scheduler ?? DefaultScheduler.Instance;

      return Observable.Defer(() =>
      {
        var attempt = 0;
        return Observable.Defer(() =>
            (++attempt == 1 ? source : source.DelaySubscription(strategy(attempt - 1), scheduler))
              .Select(item => Tuple.Create(true, item, (Exception)null))
              .Catch<Tuple<bool, T, Exception>, Exception>(e => retryOnError(e)
                ? Observable.Throw<Tuple<bool, T, Exception>>(e)
                : Observable.Return(Tuple.Create(false, default(T), e))))
          .Retry(retryCount)
          .SelectMany(t => t.Item1 ? Observable.Return(t.Item2) : Observable.Throw<T>(t.Item3));
      });
    }
  }
}

namespace Miroria.Windows.Extensions
{
  using System.Reactive.Concurrency;
  using Miroria.Extensions.ReactiveExtensions;

  public static class ObservableRetryExtensions
  {
    public static IObservable<T> RetryWithBackoffStrategy<T>(this IObservable<T> source, int retryCount,
      Func<int, TimeSpan> strategy, Func<Exception, bool> retryOnError = null, IScheduler scheduler = null)
    {
      return Miroria.Extensions.ReactiveExtensions.ObservableRetryExtensions.RetryWithBackoffStrategy(
        source, retryCount, strategy, retryOnError, scheduler);
    }
  }
}
