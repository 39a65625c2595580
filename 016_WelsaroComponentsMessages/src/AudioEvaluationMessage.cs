using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Class used to encapsulate Score data obtained from an audio evaluation
    /// </summary>
    public class AudioEvaluationMessage :
        Message
    {
        /// <summary>
        /// The call id of the call this result represents
        /// </summary>
        public UInt32 CallID { get; set; }

        /// <summary>
        /// The resulting score of the audio evaluation
        /// </summary>
        public float Score { get; set; }

        /// <summary>
        /// The unnormalized resulting score of the audio evaluation
        /// </summary>
        public float InsGain { get; set; }

        /// <summary>
        /// The classification of the audio sample evaluated
        /// </summary>
        public AudioEvaluationClassification Classification { get; set; }

        /// <summary>
        /// Creates a new instance of the AudioEvaluationMessage
        /// </summary>
        /// <param name="header"></param>
        /// <param name="callID"></param>
        /// <param name="score"></param>
        /// <param name="insGain"></param>
        /// <param name="classification"></param>
        public AudioEvaluationMessage(MessageHeader header, UInt32 callID, float score, float insGain, AudioEvaluationClassification classification)
            : base(header, MessageTypes.AUDIO_EVALUATION)
        {
            CallID = callID;
            Score = score;
            InsGain = insGain;
            Classification = classification;
        }

        /// <summary>
        /// Creates a new instance of this class by parsing the payload to get its properties
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        public AudioEvaluationMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.AUDIO_EVALUATION)
        {
            // Payload order is call id, score, insertion gain, classification; fewer than four
            // fields throws IndexOutOfRangeException.
            string[] split = unparsedMessage.Split(',');

                CallID = UInt32.Parse(split[0]);
                // float.Parse uses en-US, matching the culture GetString writes with, so a written
                // score reads back the same whatever the current thread culture.
                Score = float.Parse(split[1], CultureInfo.CreateSpecificCulture("en-US"));
                InsGain = float.Parse(split[2], CultureInfo.CreateSpecificCulture("en-US"));
                Classification = (AudioEvaluationClassification)Enum.Parse(typeof(AudioEvaluationClassification), split[3]);
        }

        public override string GetString(bool includeHeader)
        {
            // Score and InsGain are written with the en-US decimal point, for example 3.5, which
            // under the default split would stay one field.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1},{2},{3},{4}",
                base.GetString(includeHeader),
                CallID,
                Score,
                InsGain,
                Enum.GetName(typeof(AudioEvaluationClassification), Classification));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // The header values go in as one nested list, not spread into this list.
            list.Add(base.GetObjectList(includeHeader));
            list.Add(CallID);
            list.Add(Score);
            list.Add(InsGain);
            list.Add(Classification);
            return list;
        }

        public override IMessage Clone()
        {
            return new AudioEvaluationMessage(Header.Clone(), this.CallID, this.Score, this.InsGain, this.Classification);
        }
    }
}
