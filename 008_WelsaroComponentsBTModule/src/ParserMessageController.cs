using System.Collections;
using System.Collections.Generic;
using Welsaro.Components.Threading;
using System.Threading;

namespace Welsaro.Components.BTModule
{
    /// <summary>
    /// Parses queued incoming lines on a dedicated background thread, one at a time, pausing
    /// between lines.
    /// </summary>
    internal class ParserMessageController
    {
        private readonly Thread _dispatchWorkerThread;
        private readonly int _messageDelayMS;
        private readonly Queue<string> _messageQ;
        private readonly MessageParser _parser;
        private readonly ThreadSyncEvents _syncEvents;

        internal ParserMessageController(int messageDelayMS, MessageParser parser)
        {
            _messageDelayMS = messageDelayMS;

            //This is our sync event helper
            _syncEvents = new ThreadSyncEvents();

            //Build the queue
            _messageQ = new Queue<string>();

            _parser = parser;

            _dispatchWorkerThread = new Thread(MessageDispatchConsumer)
            {
                IsBackground = true
            };
            //Start the thread
            _dispatchWorkerThread.Start();
            
        }

        internal EventWaitHandle ExitThreadEvent { get { return _syncEvents.ExitThreadEvent; } }

        #region Exposed Methods

        /// <summary>
        /// Adds a BTMessage to the queue to be sent
        /// </summary>
        /// <param name="message"></param>
        internal void SendMessage(string message)
        {
            // Enqueueing runs on the calling thread, so lines are parsed in arrival order.
            AddMessageToQ(message);
        }

        #endregion Exposed Methods

        #region Private Methods

        void AddMessageToQ(object data)
        {
            var message = data as string;

            // Null, non-string or empty lines are dropped before queueing.
            if (string.IsNullOrEmpty(message)) return;

            lock (((ICollection)_messageQ).SyncRoot)
            {
                //We let the low priority thread know the message Q is not empty
                _messageQ.Enqueue(message);
                // Signalled under the lock so a wake-up cannot be lost between the enqueue and the
                // consumer's wait.
                _syncEvents.RunThreadEvent.Set();
            }
        }

        #region MessageDispatchConsumer

        void MessageDispatchConsumer()
        {
            //Here we look for messages and enqueue them on the other side
            while (WaitHandle.WaitAny(_syncEvents.EventArray) != 1)
            {
                // Only the dequeue happens under the lock, so new lines can be queued while
                // parsing and sleeping.
                while (true)
                {
                    //Get the message
                    string message;
                    lock (((ICollection) _messageQ).SyncRoot)
                    {
                        if (_messageQ.Count == 0) break;
                        message = _messageQ.Dequeue();
                    }

                    // A throwing parse discards only that line; the thread keeps running.
                    try
                    {
                        _parser.Parse(message);
                    }
                    catch (System.Exception)
                    {
                        //Ignore, Parse will throw an exception on a bad parse
                        //if it has been normalized already.
                    }
                 
                    //This thread needs to only consume a Quantum of time
                    //so we yeild or sleep for a moment at the moment sleep
                    //is easyer.
                    Thread.Sleep(_messageDelayMS);
                }
            }
        }

        #endregion MessageDispatchConsumer
        #endregion Private Methods
    }
}
