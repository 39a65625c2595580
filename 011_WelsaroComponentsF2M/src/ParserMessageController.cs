/*
 * Queues incoming lines and parses them one at a time on its own background thread, pausing a set
 * delay after each. SendMessage adds lines under a lock and signals the worker; the worker waits
 * on the shared sync handles, drains the queue and hands each line to the MessageParser, so parser
 * events fire on this worker thread. The worker waits on its handles only once the queue is empty.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;

    using log4net;

    using Welsaro.Components.Threading;

    #endregion

    internal class ParserMessageController
    {
        #region Fields

        private readonly Thread _dispatchWorkerThread;

        /// <summary>
        /// Milliseconds slept after each parsed line, which caps how fast lines are parsed.
        /// </summary>
        private readonly int _messageDelayMS;

        private readonly Queue<string> _messageQ;

        private readonly MessageParser _parser;

        private readonly ThreadSyncEvents _syncEvents;

        #endregion

        #region Properties

        protected ILog LogTo { get; private set; }

        #endregion

        #region Construction

        internal ParserMessageController(
            int messageDelayMS,
            MessageParser parser)
        {
            LogTo = LogManager.GetLogger(GetType().Name);
            _messageDelayMS = messageDelayMS;
            _syncEvents = new ThreadSyncEvents();
            _messageQ = new Queue<string>();
            _parser = parser;
            // Background thread, so it does not keep the process alive; it starts in the
            // constructor, so lines can be queued at once.
            _dispatchWorkerThread = new Thread(MessageDispatchConsumer)
            {
                IsBackground = true
            };
            _dispatchWorkerThread.Start();
        }

        #endregion

        #region Internal Methods

        internal void SendMessage(string message)
        {
            // Enqueueing runs on the calling thread, so lines are parsed in arrival order.
            AddMessageToQ(message);
        }

        #endregion

        #region Methods

        private void AddMessageToQ(object data)
        {
            string messageObject = data as string;
            // Null or empty lines are dropped and do not wake the worker.
            if (string.IsNullOrEmpty(messageObject)) return;
            // Locks the queue's SyncRoot, the same object the consumer locks, since Queue<T> is
            // not thread safe on its own.
            lock (((ICollection)_messageQ).SyncRoot)
            {
                _messageQ.Enqueue(messageObject);
                _syncEvents.RunThreadEvent.Set();
            }
        }

        private void MessageDispatchConsumer()
        {
            // Waking on the handle at index 1 of the array ends the thread; waking on any other
            // handle starts a drain.
            while (WaitHandle.WaitAny(_syncEvents.EventArray) != 1)
            {
                // Only each dequeue happens under the lock, so new lines can be queued while
                // parsing and sleeping.
                while (true)
                {
                    string messageToProcess;
                    lock (((ICollection)_messageQ).SyncRoot)
                    {
                        if (_messageQ.Count == 0)
                            break;
                        messageToProcess = _messageQ.Dequeue();
                    }
                    try
                    {
                        // Parser event handlers run inside this call, so their exceptions are
                        // caught below too.
                        _parser.Parse(messageToProcess);
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is logged, at debug level, and the loop moves
                        // on to the next line.
                        LogTo.Debug(ex.Message);
                    }

                    // Waits after every message.
                    Thread.Sleep(_messageDelayMS);
                }
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Exposed so callers can signal the worker; the worker waits on its handles only between
        /// drains, so lines already queued are parsed first.
        /// </summary>
        internal EventWaitHandle ExitThreadEvent { get { return _syncEvents.ExitThreadEvent; } }

        #endregion
    }
}
