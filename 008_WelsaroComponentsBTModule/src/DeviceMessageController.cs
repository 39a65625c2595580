using System.Collections;
using System.Collections.Generic;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;
using Welsaro.Components.Threading;
using Welsaro.Components.TaskFramework.Devices;
using System.Threading;

namespace Welsaro.Components.BTModule
{
    /// <summary>
    /// Sends queued command strings to the Bluetooth channel one at a time on a dedicated
    /// background thread, pausing between commands.
    /// </summary>
    internal class DeviceMessageController
    {
        private readonly IBluetoothChannel _btChannel;
        private readonly Thread _dispatchWorkerThread;
        private readonly int _messageDelayMS;
        private readonly Queue<string> _messageQ;
        private readonly ThreadSyncEvents _syncEvents;

        internal DeviceMessageController(int messageDelayMS, IBluetoothChannel btChannel)
        {
            _messageDelayMS = messageDelayMS;

            _btChannel = btChannel;

            //This is our sync event helper
            _syncEvents = new ThreadSyncEvents();

            //Build the queue
            _messageQ = new Queue<string>();

            // Background thread, so a blocked wait here never keeps the process alive on shutdown.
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
            // Enqueueing happens on the calling thread, so messages reach the queue in call order.
            AddMessageToQ(message);
        }

        #endregion Exposed Methods

        #region Private Methods

        void AddMessageToQ(object data)
        {
            var message = data as string;

            // Null, non-string or empty payloads are dropped silently.
            if (string.IsNullOrEmpty(message)) return;

            lock (((ICollection)_messageQ).SyncRoot)
            {
                //We let the low priority thread know the message Q is not empty
                _messageQ.Enqueue(message);
                // Set inside the lock so the consumer cannot drain the queue and wait again
                // between the enqueue and the signal.
                _syncEvents.RunThreadEvent.Set();
            }
        }

        #region MessageDispatchConsumer

        /// <summary>
        /// Loops until WaitAny returns index 1 of EventArray; any other signalled index drains the
        /// queue.
        /// </summary>
        void MessageDispatchConsumer()
        {
            //Here we look for messages and enqueue them on the other side
            while (WaitHandle.WaitAny(_syncEvents.EventArray) != 1)
            {
                //We have to lock the Q while we dequeue each item
                //for this there is no reason for an individual event.
                while (true)
                {
                    //Get the message
                    string message;
                    lock (((ICollection)_messageQ).SyncRoot)
                    {
                        if (_messageQ.Count == 0) break;
                        message = _messageQ.Dequeue();
                    }

                    // The lock is not held during sending and sleeping, so producers never
                    // wait for the queue to be sent.
                    _btChannel.SendCommand(message);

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
