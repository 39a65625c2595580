/*
 * Records a network registration report and converts it to and from a comma-separated line:
 * status, location area code, cell ID and access technology. The text constructor reads the four
 * fields in the order GetString writes them. LAC and CellID stay as strings, and an access
 * technology that cannot be parsed becomes AccessTechnology.UNKNOWN.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welsaro.Components.Messages
{
    public class NetworkRegistrationMessage : Message
    {
        public NetworkRegistrationMessage(MessageHeader header, int status, string lac, string cellID,
            int accessTechnology)
            : base(header, MessageTypes.NETWORK_REGISTRATION)
        {
            Status = status;
            LAC = lac;
            CellID = cellID;
            try
            {
                AccessTechnology = (AccessTechnology)accessTechnology;
            }
            catch
            {
                AccessTechnology = AccessTechnology.UNKNOWN;
            }
        }

        public NetworkRegistrationMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.NETWORK_REGISTRATION)
        {
            var split = unparsedMessage.Split(',');

            // Each field is trimmed, so spaces around commas are tolerated: " 1 ,2A, 7F " reads
            // status 1, LAC "2A" and CellID "7F". Status, LAC and CellID are read outside the
            // guard, so fewer than three fields or a non-numeric status throws.
            Status = int.Parse(split[0].Trim());
            LAC = split[1].Trim();
            CellID = split[2].Trim();
            try
            {
                // split[3] is read inside the guard, so a three-field payload yields UNKNOWN
                // rather than throwing, as does an unrecognized name.
                AccessTechnology = (AccessTechnology)Enum.Parse(typeof(AccessTechnology), split[3].Trim());
            }
            catch
            {
                AccessTechnology = AccessTechnology.UNKNOWN;
            }
        }

        public int Status { get; private set; }
        public string LAC { get; private set; }
        public string CellID { get; private set; }
        public AccessTechnology AccessTechnology { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // Writes the technology's enum name, which the text constructor parses back. LAC and
            // CellID are written as stored.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3},{4}",
                base.GetString(includeHeader), Status, LAC, CellID, Enum.GetName(typeof(AccessTechnology),AccessTechnology));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // Holds five items: the base list as one nested element, then status, LAC, CellID and
            // technology.
            return new List<object> { base.GetObjectList(includeHeader), Status, LAC, CellID, AccessTechnology };
        }

        public override IMessage Clone()
        {
            return new NetworkRegistrationMessage(Header.Clone(), Status, LAC, CellID, (int)AccessTechnology);
        }
    }
}
