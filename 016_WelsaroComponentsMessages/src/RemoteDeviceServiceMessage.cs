/*
 * Wraps whether the remote device reports network service as a REMOTE_DEVICE_SERVICE message,
 * built from a bool or from the text GetString appends after the header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Whether the remote device (phone) reports network service.
    /// </summary>
    public class RemoteDeviceServiceMessage : Message
    {
        public RemoteDeviceServiceMessage(MessageHeader header, bool hasService)
            : base(header, MessageTypes.REMOTE_DEVICE_SERVICE)
        {
            HasService = hasService;
        }

        /// <summary>
        /// Expects the one value GetString writes; a missing or malformed value throws.
        /// </summary>
        public RemoteDeviceServiceMessage(MessageHeader header, string values)
            : base(header, MessageTypes.REMOTE_DEVICE_SERVICE)
        {
            HasService = Boolean.Parse(values);
        }

        public bool HasService { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // A device with service adds ",True" to the base string, which Boolean.Parse in the
            // string constructor reads back.
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), HasService);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // The base list goes in as a single nested element, so the result always has two
            // entries.
            return new List<object> { base.GetObjectList(includeHeader), HasService };
        }

        public override IMessage Clone()
        {
            return new RemoteDeviceServiceMessage(Header.Clone(), HasService);
        }
    }
}
