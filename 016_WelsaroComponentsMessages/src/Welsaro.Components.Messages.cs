namespace Welsaro.Components.Messages
{
    /// <summary>
    /// ActiveItemFinishedMessage
    /// </summary>
    public class ActiveItemFinishedMessage :
        Message
    {
        /// <summary>
        /// ActiveItemFinishedMessage
        /// </summary>
        /// <param name="header"></param>
        public ActiveItemFinishedMessage(MessageHeader header)
            : base(header, MessageTypes.ACTIVE_ITEM_FINISHED)
        { }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override IMessage Clone()
        {
            // The header is copied here, so changes to the clone's header do not reach the
            // original.
            return new ActiveItemFinishedMessage(Header.Clone());
        }
    }

    /// <summary>
    /// ActiveItemStartedMessage
    /// </summary>
    public class ActiveItemStartedMessage :
        Message
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="header"></param>
        public ActiveItemStartedMessage(MessageHeader header)
            : base(header, MessageTypes.ACTIVE_ITEM_STARTED)
        { }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override IMessage Clone()
        {
            // The header is copied here, so changes to the clone's header do not reach the
            // original.
            return new ActiveItemStartedMessage(Header.Clone());
        }
    }
}
