/*
 * Splits one line of device text into tokens and turns it into a typed message raised through a
 * matching event. Parse uppercases the line, splits it on spaces and commas and routes on the
 * first word to a factory. The GET and EVENT factories pick a message class by testing the whole
 * line for known command strings in a fixed order, build it from the tokens after the first word,
 * and raise the event for that class. Lines no branch accepts, including every DO and SET line, go
 * to UnknownMessage instead. Handlers run synchronously on the thread that calls Parse.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System;

    using Welsaro.Components.F2M.Strings;

    #endregion

    internal class MessageParser
    {
        #region Events

        /// <summary>
        /// Receives the uppercased text of lines no factory turned into a message, with a null
        /// sender.
        /// </summary>
        internal event EventHandler<MessageStringEventArgs> UnknownMessage;

        #region Messages

        #region Event Ping messages

        /// <summary>
        /// Each event below fires for one event message class, with this parser as sender and the
        /// built message in the args.
        /// </summary>
        internal event EventHandler<EventMessageEventArgs> StartupEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> PowerEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> BatteryEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> StateEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> RemoteSignalEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> RemoteBatteryEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> PairEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> RingEventMessageParsed;

        internal event EventHandler<EventMessageEventArgs> GotSubscriberNumberMessageParsed;

        #endregion

        #region Get message ping events

        /// <summary>
        /// Each fires for one GET reply class; the two AUTOFEATURES events are told apart by token
        /// count.
        /// </summary>
        internal event EventHandler<GetMessageEventArgs> GetStateMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetNameMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetAddrMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetFirmwareMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetRemoteAddrMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetRemoteNameMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetAutoFeatures2ArgsMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetAutoFeatures3ArgsMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetPowerMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetSWVersionMessageParsed;

        internal event EventHandler<GetMessageEventArgs> GetInterfaceMessageParsed;

        #endregion

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Entry point for one received line; raises at most one event, and none if a message
        /// constructor throws, since that exception leaves Parse.
        /// </summary>
        internal void Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // Uppercasing makes matching case-insensitive; the routed text, the tokens and any
            // unknown-message text are all the uppercased copy, not the caller's.
            string upperCasedMessage = message.ToUpper();

            // Splitting on both separators leaves an empty token where a comma is followed by a
            // space: GET POWER 1, 30 gives GET, POWER, 1, empty, 30. The message classes read
            // fixed indexes that include these empty slots.
            string[] tokenArray = upperCasedMessage.Split(' ', ',');
            string messageType = tokenArray[0];
            // Everything after the type word; the factories index from here, so args[0] is the
            // line's second word.
            string[] restOfCommand = new string[tokenArray.Length - 1];

            Array.Copy(
                tokenArray,
                1,
                restOfCommand,
                0,
                restOfCommand.Length);

            // Only an exact first word of DO, GET, SET or EVENT is routed; a line starting with a
            // space has an empty first token and goes to unknown.
            switch (messageType)
            {
                case "DO":
                    DoMessageFactory(upperCasedMessage, restOfCommand);
                    break;
                case "GET":
                    GetMessageFactory(upperCasedMessage, restOfCommand);
                    break;
                case "SET":
                    SetMessageFactory(upperCasedMessage, restOfCommand);
                    break;
                case "EVENT":
                    EventMessageFactory(upperCasedMessage, restOfCommand);
                    break;
                default:
                    OnUnknownMessage(upperCasedMessage);
                    break;
            }
        }

        /// <summary>
        /// Reports every DO line as unknown; no DO message class is built here.
        /// </summary>
        private void DoMessageFactory(
            string originalMessage,
            string[] tokens)
        {
            OnUnknownMessage(originalMessage);
        }

        /// <summary>
        /// Tests run on the full uppercased line in this order and the first match wins, so a
        /// string that also appears inside a later kind of line takes that line.
        /// </summary>
        private void GetMessageFactory(
            string originalMessage,
            string[] tokens)
        {
            // Four tokens after GET, as from GET AUTOFEATURES 1, 0, build the two-flag class and
            // six build the three-flag class; any other count falls through the remaining tests.
            if (originalMessage.Contains(GetCommandStrings.AUTOFEATURES) && tokens.Length == 4)
            {
                OnGetMessage(
                    GetAutoFeatures2ArgsMessageParsed,
                    new AutoFeatures2ArgsGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.AUTOFEATURES) && tokens.Length == 6)
            {
                OnGetMessage(
                    GetAutoFeatures3ArgsMessageParsed,
                    new AutoFeatures3ArgsGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.POWER))
            {
                // PowerGet parses its shutdown value with uint.Parse, so a non-numeric value
                // throws out of Parse.
                OnGetMessage(
                    GetPowerMessageParsed,
                    new PowerGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.STATE_HFP))
            {
                OnGetMessage(
                    GetStateMessageParsed,
                    new StateGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.NAME))
            {
                OnGetMessage(
                    GetNameMessageParsed,
                    new NameGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.ADDR))
            {
                OnGetMessage(
                    GetAddrMessageParsed,
                    new AddrGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.FIRMWARE))
            {
                OnGetMessage(
                    GetFirmwareMessageParsed,
                    new FirmwareGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.REMOTE_ADDR))
            {
                // GET REMOTE ADDR does not contain GET ADDR as a substring, so the earlier ADDR
                // test does not take these lines.
                OnGetMessage(
                    GetRemoteAddrMessageParsed,
                    new RemoteAddrGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.REMOTE_NAME))
            {
                // GET REMOTE NAME ADDR lines also contain GET REMOTE NAME and land here.
                OnGetMessage(
                    GetRemoteNameMessageParsed,
                    new RemoteNameGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.SWVERSION))
            {
                OnGetMessage(
                    GetSWVersionMessageParsed,
                    new SWVersionGet(tokens));
            }
            else if (originalMessage.Contains(GetCommandStrings.INTERFACE))
            {
                OnGetMessage(
                    GetInterfaceMessageParsed,
                    new InterfaceGet(tokens));
            }
            else
            {
                // Includes GET lines for queries with no class here, such as GET PIN.
                OnUnknownMessage(originalMessage);
            }
        }

        // No SetMessages currently
        private void SetMessageFactory(
            string originalMessage,
            string[] tokens)
        {
            OnUnknownMessage(originalMessage);
        }

        private void EventMessageFactory(
            string originalMessage,
            string[] tokens)
        {
            // Same first-match rule as the GET factory, tested on the whole line.
            if (originalMessage.Contains(EventStrings.WA_STARTUP))
            {
                OnEventMessage(
                    StartupEventMessageParsed,
                    new WAStartupEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.POWER))
            {
                OnEventMessage(
                    PowerEventMessageParsed,
                    new PowerEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.BATTERY))
            {
                // EVENT BATTERY READING lines also contain EVENT BATTERY and are built here.
                OnEventMessage(
                    BatteryEventMessageParsed,
                    new BatteryEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.PAIR))
            {
                // EVENT PAIRED lines also contain EVENT PAIR and are built as PairEvent.
                OnEventMessage(
                    PairEventMessageParsed,
                    new PairEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.RING))
            {
                // RingEvent takes no tokens; its text is always EVENT RING.
                OnEventMessage(
                    RingEventMessageParsed,
                    new RingEvent());
            }
            else if (originalMessage.Contains(EventStrings.STATE))
            {
                // StateEvent reads HFP state only; an SPP line yields a message with the default
                // state and a null name.
                OnEventMessage(
                    StateEventMessageParsed,
                    new StateEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.REMOTE_SIGNAL_STRENGTH))
            {
                OnEventMessage(
                    RemoteSignalEventMessageParsed,
                    new RemoteSignalStrengthEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.REMOTE_BATTERY_CHARGE))
            {
                OnEventMessage(
                    RemoteBatteryEventMessageParsed,
                    new RemoteBatteryChargeEvent(tokens));
            }
            else if (originalMessage.Contains(EventStrings.GOT_SUBSCRIBER_NUMBER_VOICE))
            {
                // This test string has no EVENT prefix, but the branch is reached only for lines
                // whose first word is EVENT.
                OnEventMessage(
                    GotSubscriberNumberMessageParsed,
                    new GotSubscriberNumberVoice(tokens));
            }
            else
            {
                OnUnknownMessage(originalMessage);
            }
        }

        #endregion

        #region OnEvents

        /// <summary>
        /// Copies the event to a local first, so a handler removed on another thread between the
        /// null test and the call cannot cause a call through null.
        /// </summary>
        private void OnUnknownMessage(string message)
        {
            EventHandler<MessageStringEventArgs> handler = UnknownMessage;

            if (handler != null)
            {
                handler(
                    null,
                    new MessageStringEventArgs(message));
            }
        }

        /// <summary>
        /// The caller passes the event's current delegate, so subscribers are fixed when the
        /// factory reads it; a null value means nobody listens and the built message is dropped.
        /// </summary>
        private void OnGetMessage(
            EventHandler<GetMessageEventArgs> eventToFire,
            GetMessage message)
        {
            EventHandler<GetMessageEventArgs> handler = eventToFire;

            if (handler != null)
            {
                handler(
                    this,
                    new GetMessageEventArgs(message));
            }
        }

        /// <summary>
        /// Same as OnGetMessage, for event messages.
        /// </summary>
        private void OnEventMessage(
            EventHandler<EventMessageEventArgs> eventToFire,
            EventMessage message)
        {
            EventHandler<EventMessageEventArgs> handler = eventToFire;

            if (handler != null)
            {
                handler(
                    this,
                    new EventMessageEventArgs(message));
            }
        }

        #endregion
    }
}
