/*
 * Merges client and server message lists into one timeline and rewrites server call results to
 * match the state the client reported. AddClientMessages and AddServerMessages put messages both
 * into their own list and into the inherited MessageList. BuildOutputMessageList sorts them, walks
 * the combined list in time order while tracking signal, service, Bluetooth and call-control
 * state, and fills _outputMessageList, whose contents then replace MessageList.
 * WriteOutputMessageListToFile writes that list through the inherited writer, so it needs an
 * instance built in Write mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Logging
{
    public class ClientServerCombinedLogFile : ChannelNomadLogFile
    {
        /// <summary>
        /// Hold only messages added through AddClientMessages and AddServerMessages; messages the
        /// base constructor loads from a file are in MessageList alone.
        /// </summary>
        private List<IMessage> _clientMessageList;
        /// <summary>
        /// Filled by BuildOutputMessageList and not cleared there, so each call appends to earlier
        /// results.
        /// </summary>
        private List<IMessage> _outputMessageList;
        private List<IMessage> _serverMessageList;

        public List<IMessage> ClientMessageList
        {
            get { return _clientMessageList; }
        }
    
        public List<IMessage> ServerMessageList
        {
            get { return _serverMessageList; }
        }
    
        public List<IMessage> CombinedMessageList
        {
            get { return MessageList; }
        }

        public List<IMessage> OutputMessageList
        {
            get { return _outputMessageList; }
        }

        #region Constructors

        public ClientServerCombinedLogFile(string logFilePath, FileAccess fileAccess)
            : base(logFilePath, fileAccess)
        {
            // Runs after the base constructor, which in Read mode has already filled MessageList
            // from the file.
            InitMessageLists();
        }

        public ClientServerCombinedLogFile(string logFilePath, string logFileText)
            : base(logFilePath, logFileText)
        {
            InitMessageLists();
        }

        #endregion Constructors

        #region Public Methods

        public void AddClientMessages(IEnumerable<IMessage> messageList)
        {
            _clientMessageList.AddRange(messageList);
            // Both lists hold the same message objects, so header changes made later show through
            // either list.
            MessageList.AddRange(messageList);
        }

        public void AddServerMessages(IEnumerable<IMessage> messageList)
        {
            _serverMessageList.AddRange(messageList);
            MessageList.AddRange(messageList);
        }

        public void BuildOutputMessageList()
        {
            var messageComparer = new MessageComparer();
            MessageList.Sort(messageComparer);
            _clientMessageList.Sort(messageComparer);
            _serverMessageList.Sort(messageComparer);

            // The last client message's time bounds the output, and later messages are skipped;
            // Last() throws if no client messages were added.
            DateTime endTime = _clientMessageList.Last().Header.DateTime;

            // Message state variables (used to compare statuses between messages)
            uint signalCached = 0;
            bool received        = false;
            bool serviceReceived = false;
            // hasService starts true, and serviceReceived must also be set, so a log with no
            // service message never yields NO_SERVICE.
            bool hasService      = true;
            bool linkLost        = false;
            IMessage lastMessageWithHeader = null;
            CallControlDeviceState lastCCState = CallControlDeviceState.NOT_READY;
            BluetoothDeviceState lastBTState = BluetoothDeviceState.INITIALIZING;

            // MessageList is in time order, so each state variable holds the latest value seen
            // before the current message.
            foreach (IMessage message in MessageList)
            {
                if (message.Header.DateTime > endTime)
                    continue;

                if (message is RemoteDeviceSignalMessage)
                {
                    // State and status messages become the GPS source for the call events and
                    // server results that follow.
                    lastMessageWithHeader = message;
                    uint signalLevel = ((RemoteDeviceSignalMessage)message).SignalStrength;

                    // A zero reading is cached too, so a later server result is NO_SERVICE.
                    signalCached = signalLevel;
                    received = true;

                    _outputMessageList.Add(message);
                }
                else if (message is RemoteDeviceBatteryMessage)
                {
                    lastMessageWithHeader = message;

                    var batteryMessage = (RemoteDeviceBatteryMessage)message;
                    int batteryLevel = batteryMessage.BatteryLevel;

                    _outputMessageList.Add(message);
                }
                else if (message is RemoteDeviceServiceMessage)
                {
                    lastMessageWithHeader = message;
                    serviceReceived = true;
                    hasService = ((RemoteDeviceServiceMessage)message).HasService;     
                    _outputMessageList.Add(message);
                }
                else if (message is AudioVerificationMessage)
                {
                    // Audio messages pass through without becoming the GPS source.
                    _outputMessageList.Add(message);
                }
                else if (message is AudioEvaluationMessage)
                {
                    _outputMessageList.Add(message);
               }
                else if (message is CallControlDeviceStateMessage)
                {
                    lastMessageWithHeader = message;
                    
                    // Only a transition out of ACTIVE_CALL changes linkLost. Leaving it for READY
                    // clears it, and leaving it for any other state sets it. Other transitions
                    // keep the previous value.
                    if (lastCCState == CallControlDeviceState.ACTIVE_CALL)
                    {
                        linkLost = false;

                        if (((CallControlDeviceStateMessage)message).DeviceState != CallControlDeviceState.READY)
                            linkLost = true;
                    }

                    lastCCState = ((CallControlDeviceStateMessage)message).DeviceState;
                    
                    _outputMessageList.Add(message);
                }
                else if (message is BluetoothDeviceStateMessage)
                {
                    lastMessageWithHeader = message;
                    lastBTState = ((BluetoothDeviceStateMessage)message).DeviceState;
                    _outputMessageList.Add(message);
                }
                else if (message is CallControlEventMessage)
                {
                    // Copies GPS latitude, longitude and validity from the latest state message
                    // into this message's header in place.
                    UpdateMessageHeader(lastMessageWithHeader, message);
                    _outputMessageList.Add(message);
                }
                else if (message is ServerCallResultMessage)
                {
                    var serverResultMessage = (ServerCallResultMessage)message;

                    UpdateMessageHeader(lastMessageWithHeader, message);

                    //////////////////////////////////////////////////////////////////////////////////////
                    //
                    // !DO NOT COMMENT OUT THIS CODE OR FILTER BY VERBOSITY BECAUSE THIS CODE EXISTS TO 
                    // ACCURATELY REFLECT THE FINAL STATE OF THE CALL THAT THE NOMAD CLIENT APP WAS IN
                    // IE (HAS SERVICE, HAS CALL, DURATION > 0, ETC..)
                    //
                    //////////////////////////////////////////////////////////////////////////////////////

                    if (!WasCallControlDeviceLinkValid(lastBTState, lastCCState))
                    {
                        // Checks run in priority order: an invalid Bluetooth or call-control state
                        // gives BC_ERROR, a lost link gives DROP, then a reported loss of service
                        // or a last signal of 0 gives NO_SERVICE, otherwise the server result
                        // passes through. E.g., with Bluetooth usable and call control going
                        // ACTIVE_CALL then READY, linkLost is false, and a last signal reading of
                        // 0 turns the result into NO_SERVICE. Replacements keep the server header,
                        // call ID and timings.
                        _outputMessageList.Add(new ClientCallResultMessage(serverResultMessage.Header, serverResultMessage.CallID,
                            serverResultMessage.AccessTimeout, serverResultMessage.AccessTime,
                            serverResultMessage.ExpectedDuration, serverResultMessage.ActualDuration, CallResult.BC_ERROR));

                    }
                    else if (linkLost)
                    {
                        _outputMessageList.Add(new ClientCallResultMessage(serverResultMessage.Header, serverResultMessage.CallID,
                            serverResultMessage.AccessTimeout, serverResultMessage.AccessTime,
                            serverResultMessage.ExpectedDuration, serverResultMessage.ActualDuration, CallResult.DROP));
                    }
                    else if (serviceReceived == true && hasService == false)
                    {
                        _outputMessageList.Add(new ClientCallResultMessage(serverResultMessage.Header, serverResultMessage.CallID,
                            serverResultMessage.AccessTimeout, serverResultMessage.AccessTime,
                            serverResultMessage.ExpectedDuration, serverResultMessage.ActualDuration, CallResult.NO_SERVICE));
                    }
                    else if (received == true && signalCached == 0)
                    {
                        _outputMessageList.Add(new ClientCallResultMessage(serverResultMessage.Header, serverResultMessage.CallID,
                            serverResultMessage.AccessTimeout, serverResultMessage.AccessTime,
                            serverResultMessage.ExpectedDuration, serverResultMessage.ActualDuration, CallResult.NO_SERVICE));
                    }
                    else
                    {
                        _outputMessageList.Add(message);
                    }
                }
            }

            // Sorted again, then copied into MessageList, so CombinedMessageList afterwards
            // returns the filtered output rather than the raw merge.
            _outputMessageList.Sort(messageComparer);
            
            MessageList.Clear();
            MessageList.AddRange(_outputMessageList);
        }

        public void WriteOutputMessageListToFile()
        {
            // Uses the base WriteLine, which needs the Write-mode writer; call after
            // BuildOutputMessageList has filled the list.
            foreach (IMessage message in _outputMessageList)
                WriteLine(message);
        }

        #endregion Public Methods

        private void InitMessageLists()
        {
            _clientMessageList = new List<IMessage>();
            _serverMessageList = new List<IMessage>();
            _outputMessageList = new List<IMessage>();
        }

        /// <summary>
        /// The link is valid only if Bluetooth was not INITIALIZING (disabled or in error) or READY
        /// (discoverable) and call control was not NOT_READY. With the initial states (INITIALIZING,
        /// NOT_READY), a result seen before any state message becomes BC_ERROR.
        /// </summary>
        private static bool WasCallControlDeviceLinkValid(BluetoothDeviceState lastKnownBTState, CallControlDeviceState lastKnownCCState)
        {
            if (lastKnownBTState == BluetoothDeviceState.INITIALIZING)
                return false;

            if (lastKnownBTState == BluetoothDeviceState.READY)
                return false;

            if (lastKnownBTState == BluetoothDeviceState.INITIALIZING)
                return false;

            if (lastKnownCCState == CallControlDeviceState.NOT_READY)
                return false;

            return true; 
        }

        private static void UpdateHeaderGPS(IMessage message, double lat, double lon, bool isGPSValid)
        {
            message.Header.GPSLat = lat;
            message.Header.GPSLon = lon;
            message.Header.IsGPSValid = isGPSValid;
        }

        private void UpdateMessageHeader(IMessage sourceMessage, IMessage destinationMessage)
        {
            // A null source means no state message came earlier, so the destination keeps its own
            // GPS values.
            if (sourceMessage == null || destinationMessage == null)
                return;

            destinationMessage.Header.GPSLat = sourceMessage.Header.GPSLat;
            destinationMessage.Header.GPSLon = sourceMessage.Header.GPSLon;
            destinationMessage.Header.IsGPSValid = sourceMessage.Header.IsGPSValid;
        }
    }
}
