/*
 * Turns comma-separated text into a cold observable of records: each subscription schedules one
 * pass over the shared reader, sends a record per data line to the observer, and ends with
 * OnCompleted or OnError. Disposing the subscription stops the pass between lines.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Welsaro.Nomad.Data.IPAnalytics.Interfaces;

namespace Welsaro.Nomad.Data.Generics
{
    public static class Extensions
    {
        /// <summary>
        /// Reads a comma-separated file whose first line names the columns, one record per
        /// following line, on the scheduler (the task pool when none is given). The reader is
        /// left open; callers dispose it when the sequence ends.
        /// </summary>
        public static IObservable<T> Read<T>(TextReader reader, IScheduler scheduler = null) where T : ICsvRecord, new()
        {
            scheduler = scheduler ?? TaskPoolScheduler.Default;

            return Observable.Create<T>(observer =>
            {
                // Returned as the subscription, so disposing it cancels this token and the loop
                // stops before reading the next line.
                var cancel = new CancellationDisposable();

                scheduler.Schedule(() =>
                {
                    try
                    {
                        var headerLine = reader.ReadLine();
                        // An empty reader has no header line and completes at once with no
                        // records.
                        if (headerLine != null)
                        {
                            var columns = headerLine.Split(',');
                            string line;
                            while (!cancel.Token.IsCancellationRequested && (line = reader.ReadLine()) != null)
                            {
                                // Blank lines give no record at all.
                                if (string.IsNullOrWhiteSpace(line)) continue;
                                var fields = line.Split(',');
                                var record = new T();
                                // Fields past the last column are dropped, and missing trailing
                                // fields leave their columns unset: header "a,b,c" with line "1,2"
                                // sets only a and b.
                                for (int i = 0; i < columns.Length && i < fields.Length; i++)
                                {
                                    record.SetField(columns[i].Trim(), fields[i].Trim());
                                }
                                observer.OnNext(record);
                            }
                        }
                        observer.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        // An exception thrown anywhere in the try, SetField included, ends the
                        // sequence here without OnCompleted.
                        observer.OnError(ex);
                    }
                });

                return cancel;
            });
        }
    }
}
