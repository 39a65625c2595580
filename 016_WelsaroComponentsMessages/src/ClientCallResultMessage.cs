using System;
using System.Linq;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Class used to encapsulate Connect time data obtained from a call test
    /// </summary>
    public class ClientCallResultMessage :
        CallResultMessageBase
    {
        
        /// <summary>
        /// Creates a new instance of the CallResultMessage with the specified parameters.
        /// <param name="header"></param>
        /// <param name="callID"></param>
        /// <param name="accessTimeout"></param>
        /// <param name="accessTime"></param>
        /// <param name="expectedDuration"></param>
        /// <param name="actualDuration"></param>
        /// <param name="result"></param>
        /// </summary>
        public ClientCallResultMessage(MessageHeader header, 
            UInt32 callID, 
            UInt32 accessTimeout, 
            float accessTime,
            UInt32 expectedDuration, 
            float actualDuration,
            CallResult result)
            : base(header, callID, accessTimeout, accessTime, expectedDuration, actualDuration, result, MessageTypes.CLIENT_CALL_RESULT)
        {

        }


        /// <summary>
        /// Parses an unparsed message body to create a new instance of this message
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        /// </summary>
        public ClientCallResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, unparsedMessage, MessageTypes.CLIENT_CALL_RESULT)
        {          
        }

        public override IMessage Clone()
        {
            // Passes the stored durations, so the clone derives the same ClientStartTimeUTC from
            // its copied header.
            return new ClientCallResultMessage(Header.Clone(), CallID, AccessTimeout, AccessTime, ExpectedDuration, ActualDuration, Result);
        }
    }
}
