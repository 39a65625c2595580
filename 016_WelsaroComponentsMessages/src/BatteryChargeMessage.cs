using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// BatteryChargeMessage
    /// </summary>
    public class BatteryChargeMessage :
        Message
    {
        /// <summary>
        /// Constant that represents an unknown charge level
        /// </summary>
        public const uint UNKNOWN_VALUE = 101;

        /// <summary>
        /// Status
        /// </summary>
        public BatteryConnectionStatus Status { get; set; }

        /// <summary>
        /// Battery Charge Level
        /// </summary>
        public uint BatteryChargeLevel { get; set; }

        /// <summary>
        /// BatteryChargeMessage
        /// </summary>
        /// <param name="header"></param>
        /// <param name="status"></param>
        /// <param name="batteryChargeLevel"></param>
        public BatteryChargeMessage(
            MessageHeader header,
            BatteryConnectionStatus status,
            uint batteryChargeLevel)
            : base(header, MessageTypes.BATTERY_CHARGE)
        {
            Status = status;
            BatteryChargeLevel = batteryChargeLevel;
        }

        /// <summary>
        /// Creates a new instance of this class from the parsed message payload
        /// <param name="header"></param>
        /// <param name="values"></param>
        /// </summary>
        public BatteryChargeMessage(MessageHeader header, string values)
            : base(header, MessageTypes.BATTERY_CHARGE)
        {
            // Payload order is connection status, charge level; a missing level field throws
            // IndexOutOfRangeException.
            string[] split = values.Split(',');

            // An unknown status name throws; only the charge level has a fallback.
            Status = (BatteryConnectionStatus)Enum.Parse(typeof(BatteryConnectionStatus), split[0]);            

            uint chargeLevel;

            // An empty, negative or non-numeric level maps to UNKNOWN_VALUE (101) instead of
            // throwing, so 101 in BatteryChargeLevel means no reading, not a percentage.
            if (UInt32.TryParse(split[1], out chargeLevel))
                BatteryChargeLevel = chargeLevel;
            else
                BatteryChargeLevel = BatteryChargeMessage.UNKNOWN_VALUE;
        }

        /// <summary>
        /// GetString
        /// </summary>
        /// <returns></returns>
        public override string GetString(bool includeHeader)
        {
            // The status is written by its enum name, which the parsing constructor reads back.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1},{2}", base.GetString(includeHeader), this.Status, this.BatteryChargeLevel);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            list.Add(base.GetObjectList(includeHeader));
            list.Add(Status);
            list.Add(BatteryChargeLevel);            
            return list;
        }

        public override IMessage Clone()
        {
            return new BatteryChargeMessage(this.Header.Clone(), this.Status, this.BatteryChargeLevel);
        }
    }
}
