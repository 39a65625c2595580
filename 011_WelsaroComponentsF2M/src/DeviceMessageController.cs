using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Threading;

namespace Welsaro.Components.F2M
{
    class DeviceMessageController
    {
        readonly IBluetoothChannel _btChannel;
        readonly Thread _dispatchWorkerThread;
        readonly int _messageDelayMS;
        readonly Queue<string> _messageQ;
        readonly ThreadSyncEvents _syncEvents;

        internal DeviceMessageController(int messageDelayMS, IBluetoothChannel btChannel)
        {
            _messageDelayMS = messageDelayMS;
            _btChannel = btChannel;
            _syncEvents = new ThreadSyncEvents();
            _messageQ = new Queue<string>();
            // Background thread, so a pending queue does not keep the process alive.
            _dispatchWorkerThread = new Thread(MessageDispatchConsumer)
            {
                IsBackground = true
            };
            _dispatchWorkerThread.Start();
        }

        internal EventWaitHandle ExitThreadEvent
        {
            get { return _syncEvents.ExitThreadEvent; }
        }


        /// <summary>
        /// Returns at once; the enqueue runs on the caller's thread, in call order, and the
        /// dispatcher never holds the queue lock while sending, so it never blocks the caller.
        /// </summary>
        internal void SendMessage(string message)
        {
            AddMessageToQ(message);
        }

        void AddMessageToQ(object data)
        {
            string message = data as string;
            // Null, empty or non-string items are dropped without an error.
            if (string.IsNullOrEmpty(message))
                return;

            lock (((ICollection)_messageQ).SyncRoot)
            {
                _messageQ.Enqueue(message);
                // Set inside the lock so the signal always comes after the message is in the
                // queue.
                _syncEvents.RunThreadEvent.Set();
            }
        }

        /// <summary>
        /// Runs until WaitAny returns index 1 of EventArray; any other signalled handle drains the
        /// whole queue, pausing _messageDelayMS after each send.
        /// </summary>
        void MessageDispatchConsumer()
        {
            while (WaitHandle.WaitAny(_syncEvents.EventArray) != 1)
            {
                // The lock is held only to take each message, so AddMessageToQ never waits for a
                // send or pause. Messages go out one at a time, in queue order.
                while (true)
                {
                    string message;
                    lock (((ICollection)_messageQ).SyncRoot)
                    {
                        if (_messageQ.Count == 0)
                            break;
                        message = _messageQ.Dequeue();
                    }
                    _btChannel.SendCommand(message);
                    Thread.Sleep(_messageDelayMS);
                }
            }
        }
    }
}
