/*
 * Holds one Bluetooth event, tagged NOMAD_BLUETOOTH_EVENT, as an event type, an integer value and
 * optional text items. It can be constructed from those parts or parsed from comma-separated text.
 * It serializes after the base Message output as text or as an object list, and writes
 * BluetoothEventArgs.Message only when there are no text items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welsaro.Components.Messages.Enums;

namespace Welsaro.Components.Messages.Classes
{
    public class NomadBTMessage : Message
    {
        /// <summary>
        /// The message array is kept as passed. No arguments give an empty array, and a null array
        /// is checked for in GetString and GetObjectList.
        /// </summary>
        public NomadBTMessage(MessageHeader messageHeader, BluetoothEventArgs bluetoothEventArgs, params string[] message) :
            base(messageHeader, MessageTypes.NOMAD_BLUETOOTH_EVENT)
        {
            Header = messageHeader;
            BluetoothEventArgs = bluetoothEventArgs;
            Message = message;
        }

        /// <summary>
        /// Parses "Type,Value" followed by any number of items. A first field that is not a
        /// BluetoothEventTypes name, a second that is not an integer, or fewer than two fields
        /// makes this throw. Because empty entries are removed, "Paired,0,,a,b" gives the items
        /// ["a","b"].
        /// </summary>
        public NomadBTMessage(MessageHeader messageHeader, string message) :
            base(messageHeader, MessageTypes.NOMAD_BLUETOOTH_EVENT)
        {
            string[] myArgs = message.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var type = (BluetoothEventTypes)Enum.Parse(typeof(BluetoothEventTypes), myArgs[0]);
            var value = int.Parse(myArgs[1]);
            BluetoothEventArgs = new BluetoothEventArgs(type, value);
            var numberOfMessages = myArgs.Length - 2;
            Message = new string[numberOfMessages];
            Array.Copy(myArgs, 2, Message, 0, numberOfMessages);
        }


        public BluetoothEventArgs BluetoothEventArgs { get; set; }

        public string[] Message { get; private set; }

        public override string GetString(bool includeHeader)
        {
            System.Text.StringBuilder bldr = new System.Text.StringBuilder();
            bldr.Append(base.GetString(includeHeader));
            bldr.AppendFormat(",{0},{1}", BluetoothEventArgs.Type.ToString(), BluetoothEventArgs.Value);
            if (Message != null && Message.Length > 0)
            {
                foreach (string m in Message)
                {
                    // Items are joined with commas, so an item that holds a comma splits into
                    // extra items on a later parse.
                    bldr.AppendFormat(",{0}", m);
                }
            }
            else if (!string.IsNullOrEmpty(BluetoothEventArgs.Message))
            {
                bldr.AppendFormat(",{0}", BluetoothEventArgs.Message);
            }
            return bldr.ToString();
        }

        public override System.Collections.Generic.List<object> GetObjectList(bool includeHeader)
        {
            var list = base.GetObjectList(includeHeader);
            list.Add(BluetoothEventArgs.Type);
            list.Add(BluetoothEventArgs.Value);
            if (Message != null && Message.Length > 0)
            {
                foreach (string m in Message)
                    list.Add(m);
            }
            else if (!string.IsNullOrEmpty(BluetoothEventArgs.Message))
            {
                list.Add(BluetoothEventArgs.Message);
            }
            return list;
        }

        /// <summary>
        /// The header is copied; args and array are shared with the original.
        /// </summary>
        public override IMessage Clone()
        {
            return new NomadBTMessage(Header.Clone(), BluetoothEventArgs, Message);
        }
    }
}
