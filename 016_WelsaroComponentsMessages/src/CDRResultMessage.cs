/*
 * Holds a CDR result: DNIS and ANI text, start and end times and a call id. It can be built from
 * values or parsed from a comma-separated payload. GetString appends the fields to the base string
 * in the order the parsing constructor reads them, with dates and numbers formatted by
 * MessageFactory.EnglishUnitedStates. GetObjectList returns the same fields as objects, and
 * GetDuration subtracts the two times.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// CDR Result Message
    /// </summary>
    public class CDRResultMessage : Message
    {
        /// <summary>
        /// DNIS
        /// </summary>
        public string DNIS { get; private set; }

        /// <summary>
        /// Agent ANI
        /// </summary>
        public string ANI { get; private set; }

        /// <summary>
        /// StartTimeUTC
        /// </summary>
        public DateTime StartTimeUTC { get; private set; }

        /// <summary>
        /// EndTimeUTC
        /// </summary>
        public DateTime EndTimeUTC { get; private set; }

        /// <summary>
        /// CallID
        /// </summary>
        public int CallID { get; set; }

        /// <summary>
        /// CreateCDRRecordMessage
        /// </summary>
        /// <param name="header"></param>
        /// <param name="dnis"></param>
        /// <param name="ani"></param>
        /// <param name="startTimeUTC"></param>
        /// <param name="endTimeUTC"></param>
        public CDRResultMessage(MessageHeader header, string dnis, string ani, DateTime startTimeUTC, DateTime endTimeUTC)
            : base(header, MessageTypes.CDR_RESULT_MESSAGE)
        {
            DNIS = dnis;
            ANI = ani;
            StartTimeUTC = startTimeUTC;
            EndTimeUTC = endTimeUTC;

            this.CallID = -1; //Set to invalid Default but can be changed to have a value
        }

        /// <summary>
        /// CreateCDRRecordMessage
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        public CDRResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.CDR_RESULT_MESSAGE)
        {
            // ex: (DNIS),(100004),(Agent ANI),(100004),(Start Time),(2012-05-08T12:57:19.7150000Z),(End Time),(2012-05-08T12:57:30.9840000Z)

            string[] split = unparsedMessage.Split(',');

            // The payload must have at least four fields, or indexing split[1] to split[3] throws
            // IndexOutOfRangeException. DNIS and ANI are stored as raw text, with any spaces kept.
            DNIS = split[0];
            ANI = split[1];
            
            // The same variable receives both parsed dates in turn.
            DateTime dt;

            // parse the dates using EnglishUnitedStates
            if (DateTime.TryParse(split[2], MessageFactory.EnglishUnitedStates, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
                StartTimeUTC = dt;
            else
                StartTimeUTC = DateTime.Parse(split[2], null, System.Globalization.DateTimeStyles.AdjustToUniversal);

            // Each date is tried first with en-US and AdjustToUniversal, so a value carrying an
            // offset or Z is converted to UTC. On failure it is reparsed with the current culture,
            // and that parse throws FormatException if it also fails.
            if (DateTime.TryParse(split[3], MessageFactory.EnglishUnitedStates, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
                EndTimeUTC = dt;
            else
                EndTimeUTC = DateTime.Parse(split[3], null, System.Globalization.DateTimeStyles.AdjustToUniversal);

            // The fifth field is optional, so a four-field payload gives CallID -1. A fifth field
            // that is present but not an integer throws.
            if (split.Length >= 5)
                CallID = int.Parse(split[4]);
            else
                CallID = -1;
        }

        /// <summary>
        /// GetDuration
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetDuration()
        {
            // Gives a negative span when the end time is earlier than the start time.
            return EndTimeUTC - StartTimeUTC;
        }

        /// <summary>
        /// GetString
        /// </summary>
        /// <returns></returns>
        public override string GetString(bool includeHeader)
        {
            // Dates use the en-US general format, for example 5/8/2012 12:57:19 PM. Fractional
            // seconds are dropped, and the parsing constructor's en-US TryParse reads this format
            // back.
            return String.Format(MessageFactory.EnglishUnitedStates,
                "{0},{1},{2},{3},{4},{5}",
                    base.GetString(includeHeader),
                    DNIS,
                    ANI,
                    StartTimeUTC,
                    EndTimeUTC,
                    this.CallID);
        }

        /// <summary>
        /// The base list is added as one nested element, not flattened into this list.
        /// </summary>
        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            list.Add(base.GetObjectList(includeHeader));
            list.Add(DNIS);
            list.Add(ANI);
            list.Add(StartTimeUTC);
            list.Add(EndTimeUTC);
            list.Add(CallID);
            return list;
        }

        public override IMessage Clone()
        {
            // The constructor resets CallID to -1, so the clone's CallID is copied afterwards.
            CDRResultMessage clone = new CDRResultMessage(Header.Clone(), DNIS, ANI, StartTimeUTC, EndTimeUTC);
            clone.CallID = this.CallID;
            return clone;
        }
    }
}
