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
        /// Returns at once; the enqueue runs on a pool thread, so a busy dispatcher never blocks
        /// the caller.
        /// </summary>
        internal void SendMessage(string message)
        {
            ThreadPools.QueueUserWorkItem(AddMessageToQ, message);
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
                // The lock is held through every send and pause, so AddMessageToQ waits until the
                // queue is empty. Messages that arrive meanwhile go out on the next wake-up, still
                // in order.
                lock (((ICollection)_messageQ).SyncRoot)
                {
                    while (_messageQ.Count > 0)
                    {
                        string message = _messageQ.Dequeue();
                        _btChannel.SendCommand(message);
                        Thread.Sleep(_messageDelayMS);
                    }
                }
            }
        }
    }
}
