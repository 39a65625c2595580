/*
 * Represents a call result reported by the server side. Fields, parsing and formatting all come
 * from CallResultMessageBase; this class only sets the type to SERVER_CALL_RESULT and makes Clone
 * return a ServerCallResultMessage with a cloned header.
 */
namespace Welsaro.Components.Messages
{
    public class ServerCallResultMessage : CallResultMessageBase
    {
        public ServerCallResultMessage(MessageHeader header, uint callID, uint accessTimeout, float accessTime,
            uint expectedDuration, float actualDuration, CallResult result)
            : base(header, callID, accessTimeout, accessTime, expectedDuration, actualDuration, result,
            MessageTypes.SERVER_CALL_RESULT)
        { }

        public ServerCallResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, unparsedMessage, MessageTypes.SERVER_CALL_RESULT)
        { }

        public override IMessage Clone()
        {
            return new ServerCallResultMessage(this.Header.Clone(), this.CallID, this.AccessTimeout,
                this.AccessTime, this.ExpectedDuration, this.ActualDuration, this.Result);
        }
    }
}
