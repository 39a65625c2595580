/*
 * Records a network operator report and converts it to and from a comma-separated line: mode,
 * access technology and operator name. The text constructor reads mode, technology name and
 * operator name in the order GetString writes them. A technology name that cannot be parsed
 * becomes AccessTechnology.UNKNOWN.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Welsaro.Components.Messages
{
    public class NetworkOperatorMessage : Message
    {
        public NetworkOperatorMessage(MessageHeader header, int mode, int accessTechnology, string operatorName)
            : base(header, MessageTypes.NETWORK_OPERATOR)
        {
            Mode = mode;
            try
            {
                AccessTechnology = (AccessTechnology)accessTechnology;
            }
            catch
            {
                AccessTechnology = AccessTechnology.UNKNOWN;
            }
            OperatorName = operatorName;
        }

        public NetworkOperatorMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.NETWORK_OPERATOR)
        {
            var split = unparsedMessage.Split(',');

            // The payload needs at least three fields. Mode and operator name are read before the
            // guarded technology parse, so a missing field or a non-numeric mode throws.
            Mode = int.Parse(split[0]);

            // Only the text up to the next comma is kept, so an operator name containing a comma
            // loses the rest.
            OperatorName = split[2];

            try
            {
                // Any Enum.Parse failure, such as an empty or unrecognized name, leaves UNKNOWN
                // instead of throwing.
                AccessTechnology = (AccessTechnology)Enum.Parse(typeof(AccessTechnology), split[1]);
            }
            catch
            {
                AccessTechnology = AccessTechnology.UNKNOWN;
            }
        }

        public int Mode { get; private set; }
        public AccessTechnology AccessTechnology { get; private set; }
        public string OperatorName { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // AccessTechnology formats as its enum name, which the text constructor parses back.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3}", base.GetString(includeHeader), Mode, AccessTechnology, OperatorName);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // The base list is added as one nested List element, so the result holds four items
            // rather than the flattened base values.
            return new List<object> { base.GetObjectList(includeHeader), Mode, AccessTechnology, OperatorName };
        }

        public override IMessage Clone()
        {
            // Passes the technology back through the int constructor as its numeric value.
            return new NetworkOperatorMessage(Header.Clone(), Mode, (int)AccessTechnology, OperatorName);
        }

    }
}
