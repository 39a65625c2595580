namespace Miroria.QXDM
{
    using System;
    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Threading.Tasks;
    using System.Threading;
    using System.Threading.Tasks;
    using Miroria.Extensions;
    using JetBrains.Annotations;

    /// <summary>
    /// A QxdmApplication.
    /// </summary>
    public partial class QxdmApplication
    {
        #region EnableInterfaceAsObservable
        /// <summary>
        /// Enables the interfaces, as an asynchronous operation.
        /// </summary>
        /// <param name="interfaceIds">The Interfaces Identifiers.</param>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="scheduler">(Optional) The scheduler.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// An IObservable&lt;int&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// var enabled = await application.EnableInterfacesAsync(new[] { 3, 7, 9 }).ConfigureAwait(false);
        /// Log.InfoFormat("Enabled Interfaces: {0}", (enabled as IEnumerable<int> ?? new List<int>()).Aggregate(new StringBuilder(), (accumulate, value) =>
        ///     {
        ///         if (accumulate.Length != 0)
        ///         {
        ///             accumulate.Append(", ");
        ///         }
        ///         accumulate.Append(value);
        ///         return accumulate;
        ///     }));
        /// Assert.That(from interfaceId in enabled where interfaceId == 3 select interfaceId, Is.EqualTo(new[] { 3 }));
        /// </code>
        /// </example>
        public IObservable<int> EnableInterfacesAsObservable(
            [NotNull] System.Collections.Generic.IEnumerable<int> interfaceIds,
            TimeSpan? timeout = null,
            IScheduler scheduler = null,
            CancellationTokenSource cancellation = null)
        {
            // The immediate scheduler runs the whole body inside Subscribe, on the subscribing
            // thread. Subscribe returns only after every request is done, so only the token can
            // stop the loop part way.
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            var result = Observable.Create<int>(
                    observer =>
                    {
                        // The caller's source is not wrapped, so disposing the subscription on
                        // unsubscribe, on a Timeout or on completion of ToTask leaves that source
                        // as it is.
                        var composite = new CompositeDisposable();
                        if (cancellation != null)
                        {
                            var token = cancellation.Token;
                            // Cancelling the token disposes the composite, which the loop sees
                            // through IsDisposed. If the token is already cancelled, Register runs
                            // the callback at once, so the composite is disposed before any work
                            // is scheduled.
                            token.Register(composite.Dispose);
                        }

                        var internalResource = scheduler.Schedule(() =>
                        {
                            // The ids are enumerated again on every subscription, and each
                            // subscription sends every request again. An empty sequence completes
                            // at once with no values.
                            foreach (var interfaceId in interfaceIds)
                            {
                                // Cancellation is checked between steps, not during a request. A
                                // request already sent runs to its end and is not undone, and the
                                // ids still to come are never sent.
                                if (composite.IsDisposed)
                                {
                                    break;
                                }

                                dynamic response = null;
                                try
                                {
                                    // Interface id 3 gives the arguments "3 2 0 1 3 0x00 0 0 0 0 0
                                    // 1 3 0x00 0 1 0 0". The id fills three positions, so every
                                    // field that carries it must change together.
                                    response = this.SendRequest(
                                        "Data/DPL Set Interface Logging Request",
                                        $"{interfaceId} 2 0 1 {interfaceId} 0x00 0 0 0 0 0 1 {interfaceId} 0x00 0 1 0 0");
                                }
                                catch (Exception)
                                {
                                    LogTo.ErrorFormat(
                                        "Unable to enable interface {0}",
                                        interfaceId);
                                }

                                if (response == null)
                                {
                                    continue;
                                }

                                // This is checked again after the request, so a cancellation
                                // during the request stops the loop before the response is parsed
                                // or emitted.
                                if (composite.IsDisposed)
                                {
                                    break;
                                }

                                string text = response.GetItemParsedText();
                                LogTo.Debug(text);
                                if (composite.IsDisposed)
                                {
                                    break;
                                }

                                dynamic result_ = response.GetItemFieldValue(
                                    2,
                                    8,
                                    0,
                                    false);
                                // This is a dynamic comparison bound at run time. An id is emitted
                                // only when the response field matches it, so a response that
                                // echoes a different value drops that id silently. What is emitted
                                // is the response field, not the loop variable.
                                if (result_ == interfaceId)
                                {
                                    observer.OnNext(result_);
                                    LogTo.InfoFormat(
                                        "Successfully enabled Interface {0}",
                                        interfaceId);
                                }
                            }

                            // The sequence completes here even when the loop stopped early on
                            // cancellation. A caller gets only the ids enabled so far, with no
                            // error.
                            observer.OnCompleted();
                        });
                        // With the immediate scheduler, Schedule has already run all the work
                        // before this Add. With another scheduler, adding to a composite that is
                        // already disposed disposes the scheduled item straight away, so work that
                        // has not started yet does not run.
                        composite.Add(internalResource);
                        return composite;
                    });

            if (!timeout.HasValue)
            {
                // Without a timeout the sequence waits as long as SendRequest blocks.
                return result;
            }
            else
            {
                // The Rx Timeout counts from subscription and then from each element. A long list
                // therefore gets no overall limit, only a limit on the gap between enabled ids. On
                // expiry a TimeoutException is raised and the source is disposed.
                return result.Timeout(timeout.Value);
            }
        }
        #endregion // EnableInterfaceAsObservable

        #region ResetInterfaceAsObservable
        /// <summary>
        /// Resets the interface, as an asynchronous operation.
        /// </summary>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="scheduler">(Optional) The scheduler.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// An IObservable&lt;object&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// var response = await application.ResetInterfacesAsync().ConfigureAwait(false);
        /// Log.InfoFormat("Reset Response: {0}", response.ToString());
        /// Assert.That(response, Is.Not.Null);
        /// </code>
        /// </example>
        public IObservable<dynamic> ResetInterfacesAsObservable(
            TimeSpan? timeout = null,
            IScheduler scheduler = null,
            CancellationTokenSource cancellation = null)
        {
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            var result = Observable.Create<dynamic>(
                    observer =>
                    {
                        var composite = cancellation == null
                            ? new CompositeDisposable()
                            : new CompositeDisposable(new CancellationDisposable(cancellation));
                        if (cancellation != null)
                        {
                            var token = cancellation.Token;
                            // As in the enable operation, cancelling the token disposes the
                            // composite. A reset that is already running still finishes.
                            token.Register(composite.Dispose);
                        }

                        var internalResource = scheduler.Schedule(() =>
                        {
                            try
                            {
                                dynamic response = this.SendRequest(
                                    "Data/DPL Reset Request");

                                // Whatever SendRequest returns is passed on as it is, including
                                // null. Callers must check the response themselves.
                                observer.OnNext(response);
                            }
                            catch (Exception exception)
                            {
                                // Any exception from SendRequest, including a failure to bind the
                                // dynamic call, is passed to the observer instead of escaping the
                                // scheduler.
                                observer.OnError(exception);
                            }

                            observer.OnCompleted();
                        });
                        composite.Add(internalResource);
                        return composite;
                    });

            if (!timeout.HasValue)
            {
                return result;
            }
            else
            {
                // There is only one element here, so the Rx Timeout limits the time from
                // subscription to the response.
                return result.Timeout(timeout.Value);
            }
        }
        #endregion // ResetInterfaceAsObservable

        #region MakeCallAsObservable
        /// <summary>
        /// Makes a call, as an asynchronous observable operation.
        /// </summary>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="scheduler">(Optional) The scheduler.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// An IObservable&lt;object&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// const string PhoneNumber = "5550100199";
        /// var response = await client.MakeCallAsync(PhoneNumber).ConfigureAwait(false);
        /// Log.InfoFormat("Initiate Call to {0} Response {1}", PhoneNumber, response.ToString());
        /// Assert.That(response, Is.Not.Null);
        /// </code>
        /// </example>
        public IObservable<dynamic> MakeCallAsObservable(
            [NotNull] string phoneNumber,
            TimeSpan? timeout = null,
            IScheduler scheduler = null,
            CancellationTokenSource cancellation = null)
        {
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            var result = Observable.Create<dynamic>(
                    observer =>
                    {
                        var composite = cancellation == null
                            ? new CompositeDisposable()
                            : new CompositeDisposable(new CancellationDisposable(cancellation));
                        if (cancellation != null)
                        {
                            var token = cancellation.Token;
                            token.Register(composite.Dispose);
                        }

                        var internalResource = scheduler.Schedule(() =>
                        {
                            try
                            {
                                // The length goes first, so "5550100199" gives "10 5550100199 0".
                                // The length is the count of UTF-16 characters. A null number
                                // throws inside this try block and reaches the observer through
                                // OnError.
                                dynamic response = this.SendRequest(
                                    "Call Origination Request",
                                    $"{phoneNumber.Length} {phoneNumber} 0");

                                observer.OnNext(response);
                            }
                            catch (Exception exception)
                            {
                                observer.OnError(exception);
                            }

                            observer.OnCompleted();
                        });
                        composite.Add(internalResource);
                        return composite;
                    });

            if (!timeout.HasValue)
            {
                return result;
            }
            else
            {
                return result.Timeout(timeout.Value);
            }
        }
        #endregion // MakeCallAsObservable

        #region EndCallAsObservable
        /// <summary>
        /// Ends the call, as an asynchronous observable operation.
        /// </summary>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="scheduler">(Optional) The scheduler.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// An IObservable&lt;object&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// var response = await client.EndCallAsync().ConfigureAwait(false);
        /// Log.InfoFormat("End Call Response: {0}", response.ToString());
        /// Assert.That(response, Is.Not.Null);
        /// </code>
        /// </example>
        public IObservable<dynamic> EndCallAsObservable(
            TimeSpan? timeout = null,
            IScheduler scheduler = null,
            CancellationTokenSource cancellation = null)
        {
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            var result = Observable.Create<dynamic>(
                    observer =>
                    {
                        var composite = cancellation == null
                            ? new CompositeDisposable()
                            : new CompositeDisposable(new CancellationDisposable(cancellation));
                        if (cancellation != null)
                        {
                            var token = cancellation.Token;
                            token.Register(composite.Dispose);
                        }

                        var internalResource = scheduler.Schedule(() =>
                        {
                            try
                            {
                                dynamic response = this.SendRequest(
                                    "Call Termination Request");

                                observer.OnNext(response);
                            }
                            catch (Exception exception)
                            {
                                observer.OnError(exception);
                            }

                            observer.OnCompleted();
                        });
                        composite.Add(internalResource);
                        return composite;
                    });

            if (!timeout.HasValue)
            {
                return result;
            }
            else
            {
                return result.Timeout(timeout.Value);
            }
        }
        #endregion // EndCallAsObservable

        #region LoadAsync (Static)
        /// <summary>
        /// Load this QxdmApplication asynchronous.
        /// </summary>
        /// <param name="visible">(Optional) true to visible.</param>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;QxdmApplication&gt;
        /// </returns>
        public static Task<QxdmApplication> LoadAsync(bool visible = false, TimeSpan? timeout = null, CancellationTokenSource cancellation = null)
        {
            // ToTask cancels the task when this token is cancelled. Without a caller source the
            // token comes from a fresh source, and nothing here cancels it, so the task can only
            // end through the observable itself.
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            // The task pool scheduler moves the work off the calling thread. The Async wrappers
            // return at once instead of blocking as the immediate default does.
            return LoadAsObservable(
                visible,
                timeout,
                TaskPoolScheduler.Default,
                cancellation)
                .ToTask(cancellationDisposable.Token);
        }
        #endregion // LoadAsync (Static)

        #region ConnnectAsync
        /// <summary>
        /// Connnect as an asynchronous operation.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="connectionCheckAttempts">(Optional) The connection check attempts.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;bool&gt;
        /// </returns>
        public Task<bool> ConnnectAsync(
            short port,
            int connectionCheckAttempts = 5,
            CancellationTokenSource cancellation = null)
        {
            // Cancelling the caller's source both cancels the returned task and is seen by the
            // operation through the same source.
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            return ConnectAsObservable(
                port,
                connectionCheckAttempts,
                null,
                TaskPoolScheduler.Default,
                cancellation)
                .ToTask(cancellationDisposable.Token);
        }
        #endregion // ConnnectAsync

        #region DisconnectAsync
        /// <summary>
        /// Disconnect the application as an asynchronous operation.
        /// </summary>
        /// <param name="connectionCheckAttempts">(Optional) The connection check attempts.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;bool&gt;
        /// </returns>
        public Task<bool> DisconnectAsync(
            int connectionCheckAttempts = 5,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            return DisconnectAsObservable(
                connectionCheckAttempts,
                null,
                TaskPoolScheduler.Default,
                cancellation)
                .ToTask(cancellationDisposable.Token);
        }
        #endregion // DisconnectAsync

        #region SaveAsync
        /// <summary>
        /// Save as an asynchronous operation.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="ObjectDisposedException">This exception is thrown on object is disposed.</exception>
        /// <param name="path">Full pathname of the file.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task.
        /// </returns>
        public Task SaveAsync(
            [NotNull] string path,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            return SaveAsObservable(
                path,
                null,
                TaskPoolScheduler.Default,
                cancellation)
                .ToTask(cancellationDisposable.Token);
        }
        #endregion // SaveAsync

        #region SendRequestAsync
        /// <summary>
        /// Send a request to the QXDM application as an asynchronous operation.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="ArgumentException">Thrown when one or more arguments have unsupported or
        ///                                     illegal values.</exception>
        /// <param name="request">The request.</param>
        /// <param name="args">(Optional) The arguments.</param>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;object&gt;
        /// </returns>
        public Task<dynamic> SendRequestAsync(
            [NotNull] string request,
            string args = null,
            TimeSpan? timeout = null,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            // The timeout is passed to the observable, not to ToTask, so a timeout shows up as a
            // faulted task rather than a cancelled one.
            return SendRequestAsObservable(
                request,
                args,
                timeout,
                TaskPoolScheduler.Default,
                cancellation)
                .ToTask(cancellationDisposable.Token);
        }
        #endregion // SendRequestAsync

        #region EnableInterfaceAsync
        /// <summary>
        /// Enables the interfaces, as an asynchronous operation.
        /// </summary>
        /// <param name="interfaceIds">The Interfaces Identifiers.</param>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;IEnumerable&lt;int&gt;&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// var enabled = await application.EnableInterfacesAsync(new[] { 3, 7, 9 }).ConfigureAwait(false);
        /// Log.InfoFormat("Enabled Interfaces: {0}", (enabled as IEnumerable<int> ?? new List<int>()).Aggregate(new StringBuilder(), (accumulate, value) =>
        ///     {
        ///         if (accumulate.Length != 0)
        ///         {
        ///             accumulate.Append(", ");
        ///         }
        ///         accumulate.Append(value);
        ///         return accumulate;
        ///     }));
        /// Assert.That(from interfaceId in enabled where interfaceId == 3 select interfaceId, Is.EqualTo(new[] { 3 }));
        /// </code>
        /// </example>
        public Task<System.Collections.Generic.IEnumerable<int>> EnableInterfacesAsync(
            [NotNull] System.Collections.Generic.IEnumerable<int> interfaceIds,
            TimeSpan? timeout = null,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            // The requests run on the task pool and the task completes with the collected ids
            // once every request is done.
            return EnableInterfacesAsObservable(
                interfaceIds,
                timeout,
                TaskPoolScheduler.Default,
                cancellation)
                .ToList()
                .Select(list => (System.Collections.Generic.IEnumerable<int>)list)
                .ToTask(cancellationDisposable.Token);
        }
        #endregion // EnableInterfaceAsync

        #region ResetInterfaceAsync
        /// <summary>
        /// Resets the interface, as an asynchronous operation.
        /// </summary>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;object&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// var response = await application.ResetInterfacesAsync().ConfigureAwait(false);
        /// Log.InfoFormat("Reset Response: {0}", response.ToString());
        /// Assert.That(response, Is.Not.Null);
        /// </code>
        /// </example>
        public Task<dynamic> ResetInterfacesAsync(
            TimeSpan? timeout = null,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            return ResetInterfacesAsObservable(
                timeout,
                TaskPoolScheduler.Default,
                cancellation).ToTask(cancellationDisposable.Token);
        }
        #endregion // ResetInterfaceAsync

        #region ResetInterface

        /// <summary>
        /// This is a blocking reset on the calling thread. Exceptions from SendRequest reach the
        /// caller, and the parsed text is logged at debug level before the raw response is
        /// returned.
        /// </summary>
        public object ResetInterface()
        {
            LogTo.Info(string.Format("Resetting Interface"));
            dynamic response = this.SendRequest(
                "Data/DPL Reset Request");
            // This is a dynamic call, so a response without this member fails only at run time.
            string text = response.GetItemParsedText();
            LogTo.Debug(text);
            return response;

        }
        #endregion // ResetInterface

        #region MakeCallAsync
        /// <summary>
        /// Makes a call, as an asynchronous operation.
        /// </summary>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;object&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// const string PhoneNumber = "5550100199";
        /// var response = await client.MakeCallAsync(PhoneNumber).ConfigureAwait(false);
        /// Log.InfoFormat("Initiate Call to {0} Response {1}", PhoneNumber, response.ToString());
        /// Assert.That(response, Is.Not.Null);
        /// </code>
        /// </example>
        public Task<dynamic> MakeCallAsync(
            [NotNull] string phoneNumber,
            TimeSpan? timeout = null,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            // A fault in the request shows up as a faulted task, and cancelling the source shows
            // up as a cancelled task.
            return MakeCallAsObservable(
                phoneNumber,
                timeout,
                TaskPoolScheduler.Default,
                cancellation).ToTask(cancellationDisposable.Token);
        }
        #endregion // MakeCallAsync

        #region EndCallAsync
        /// <summary>
        /// Ends the call, as an asynchronous operation.
        /// </summary>
        /// <param name="timeout">(Optional) The timeout.</param>
        /// <param name="cancellation">(Optional) The cancellation.</param>
        /// <returns>
        /// A Task&lt;object&gt;
        /// </returns>
        /// <example>
        /// This is a NUnit test case illustrating the use of this method:
        /// <code>
        /// var response = await client.EndCallAsync().ConfigureAwait(false);
        /// Log.InfoFormat("End Call Response: {0}", response.ToString());
        /// Assert.That(response, Is.Not.Null);
        /// </code>
        /// </example>
        public Task<dynamic> EndCallAsync(
            TimeSpan? timeout = null,
            CancellationTokenSource cancellation = null)
        {
            var cancellationDisposable = cancellation == null
                ? new CancellationDisposable()
                : new CancellationDisposable(cancellation);

            // This behaves like the make call wrapper: it runs on the task pool and takes the
            // response from the termination request.
            return EndCallAsObservable(
                timeout,
                TaskPoolScheduler.Default,
                cancellation).ToTask(cancellationDisposable.Token);
        }
        #endregion // EndCallAsync

    }
}
