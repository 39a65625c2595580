using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Xml.Linq;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// One RF measurement report of a device (RTTM): when it was taken and its values by name.
    /// </summary>
    public class RttmMessage
    {
        public RttmMessage()
        {
            Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public DateTime TimeStampUTC { get; set; }

        public Dictionary<string, string> Fields { get; private set; }

        /// <summary>
        /// Reads the messages of a document whose root holds one element per message, its values
        /// as attributes or child elements; the time is the value named TimeStamp, DateTime or
        /// Time (UTC).
        /// </summary>
        public static IObservable<RttmMessage> LoadAll(string xml, IScheduler scheduler)
        {
            var root = XDocument.Parse(xml).Root;
            var messages = root.Elements().Select(Parse).Where(message => message != null).ToList();
            return scheduler == null ? messages.ToObservable() : messages.ToObservable(scheduler);
        }

        private static RttmMessage Parse(XElement element)
        {
            var message = new RttmMessage();
            foreach (var attribute in element.Attributes())
            {
                message.Fields[attribute.Name.LocalName] = attribute.Value;
            }
            foreach (var child in element.Elements().Where(child => !child.HasElements))
            {
                message.Fields[child.Name.LocalName] = child.Value;
            }

            var timeKey = new[] { "TimeStamp", "DateTime", "Time" }.FirstOrDefault(key => message.Fields.ContainsKey(key));
            DateTime timeStamp;
            if (timeKey == null || !DateTime.TryParse(message.Fields[timeKey], CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out timeStamp))
            {
                return null;
            }

            message.TimeStampUTC = timeStamp;
            return message;
        }
    }
}
