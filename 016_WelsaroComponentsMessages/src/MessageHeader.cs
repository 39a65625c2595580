/*
 * Holds the six columns that lead every message line and writes them as text or as a list:
 * channel, timestamp, GPS flag, latitude, longitude and task. A static CurrentTaskId supplies the
 * task for headers built without one. Setting it affects headers constructed afterwards, not
 * existing ones. ToString and MessageFactory use the same timestamp format, so written lines can
 * be read back by the factory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Miroria.Components.Shared;

namespace Welsaro.Components.Messages
{
    public class MessageHeader
    {
        #region Const...
        /// <summary>
        /// Zero-based column positions of the header fields in a message line. PROPERTY_COUNT (6)
        /// is also the column of the type name.
        /// </summary>
        public const int CHANNEL_INDEX_INDEX = 0;
        public const int DATE_TIME_INDEX = 1;
        public const int IS_GPS_VALID_INDEX = 2;
        public const int GPS_LAT_INDEX = 3;
        public const int GPS_LON_INDEX = 4;
        public const int TASK_ID_INDEX = 5;
        public const int LAST_PROPERTY_INDEX = 5;
        public const int PROPERTY_COUNT = LAST_PROPERTY_INDEX + 1;
        #endregion Const...

        /// <summary>
        /// Shared by all headers and read only at construction, so changing it does not alter
        /// headers already built.
        /// </summary>
        public static uint CurrentTaskId { get; set; }

        public uint ChannelIndex { get; set; }
        public DateTime DateTime { get; set; }
        public bool IsGPSValid { get; set; }
        public double GPSLat { get; set; }
        public double GPSLon { get; set; }
        public uint TaskID { get; set; }


        public MessageHeader()
        {
            TaskID = CurrentTaskId;
        }

        public MessageHeader(uint channelIndex, DateTime dateTime, bool isGPSValid, double lat, double lon, uint taskID)
        {
            ChannelIndex = channelIndex;
            DateTime = dateTime;
            IsGPSValid = isGPSValid;
            GPSLat = lat;
            GPSLon = lon;
            // When taskID is 0, CurrentTaskId is used. Otherwise
            // the given taskID is kept.
            TaskID = taskID == 0 ? CurrentTaskId : taskID;
        }

        /// <summary>
        /// Without a GPS fix; TaskID is CurrentTaskId, as with the parameterless constructor.
        /// </summary>
        public MessageHeader(uint channelIndex, DateTime dateTime)
            : this(channelIndex, dateTime, false, 0, 0)
        {
        }

        /// <summary>
        /// Always passes CurrentTaskId. If that is 0, the six-argument constructor's zero
        /// substitution yields 0 again.
        /// </summary>
        public MessageHeader(uint channelIndex, DateTime dateTime, bool isGPSValid, double lat, double lon)
            : this(channelIndex, dateTime, isGPSValid, lat, lon, CurrentTaskId)
        {
        }

        public static string GetHeaders()
        {
            var sb = new StringBuilder();
            sb.Append("ChannelIndex,");
            sb.Append("DateTime,");
            sb.Append("IsGPSValid,");
            sb.Append("GPSLat,");
            sb.Append("GPSLon,");
            sb.Append("TaskID");

            return sb.ToString();
        }

        public override string ToString()
        {
            // A header with no GPS fix and a default date gets its DateTime replaced with
            // SharedCompnentInfo.Instance.NomadDateTimeUtc before writing. The property itself
            // changes, so later calls and GetObjectList see that time. With a GPS fix, a default
            // date is written as it is.
            if (!IsGPSValid && DateTime.Date == DateTime.MinValue.Date)
            {
                DateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            }

            // The format matches MessageFactory's parse format; a time of 13:05:09.042 is written
            // as "13:05:09:042" after the date.
            return string.Format(new CultureInfo("en-US"), "{0},{1:MM/dd/yyyy HH:mm:ss:fff},{2},{3},{4},{5}", ChannelIndex, DateTime, IsGPSValid, GPSLat, GPSLon, TaskID);
        }

        public List<object> GetObjectList()
        {
            // Unlike ToString, this does no default-date replacement. The timestamp goes in as
            // formatted text and the other fields as values.
            return new List<object> { ChannelIndex,
                                      DateTime.ToString(@"MM/dd/yyyy HH:mm:ss:fff", new CultureInfo("en-US")),
                                      IsGPSValid,
                                      GPSLat,
                                      GPSLon,
                                      TaskID };
        }

        public MessageHeader Clone()
        {
            // The initializer overwrites the TaskID that the parameterless constructor took from
            // CurrentTaskId, so a clone keeps the original task, even 0.
            return new MessageHeader { ChannelIndex = this.ChannelIndex,
                                       DateTime = this.DateTime,
                                       GPSLat = this.GPSLat,
                                       GPSLon = this.GPSLon,
                                       IsGPSValid = this.IsGPSValid,
                                       TaskID = this.TaskID };
        }
    }
}
