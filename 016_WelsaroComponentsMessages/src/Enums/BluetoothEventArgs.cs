using System;

namespace Welsaro.Components.Messages.Enums
{
    /// <summary>
    /// Bluetooth Events.
    /// </summary>
    public class BluetoothEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        public BluetoothEventArgs(BluetoothEventTypes type)
        {
            // Only the type is set here. Data and Message stay null and Value stays 0, so
            // listeners should check Type before reading the other properties.
            this.type = type;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="data">Msg data bytes.</param>
        public BluetoothEventArgs(BluetoothEventTypes type, byte[] data)
        {
            this.type = type;
            // The array is kept by reference, not copied, so later changes by the sender show
            // through Data. A null array is stored as given.
            this.data = data;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="message">Message data</param>
        public BluetoothEventArgs(BluetoothEventTypes type, string message)
        {
            this.type = type;
            this.message = message;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="value">integer value.</param>
        public BluetoothEventArgs(BluetoothEventTypes type, int value)
        {
            this.type = type;
            // Every other constructor also leaves Value at 0, so a 0 alone cannot show whether a
            // number was supplied.
            this.value = value;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="message">Message data</param>
        /// <param name="value">integer value.</param>
        /// <param name="data">Msg data bytes.</param>
        public BluetoothEventArgs(BluetoothEventTypes type, string message, int value, byte[] data)
        {
            // No argument is checked here. Null message or data are stored unchanged.
            this.type = type;
            this.message = message;
            this.value = value;
            this.data = data;
        }

        /// <summary>
        /// Type.
        /// </summary>
        public BluetoothEventTypes Type
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Data items.
        /// </summary>
        public byte[] Data
        {
            get
            {
                // This returns the stored array itself, so a listener that writes to it changes
                // what other listeners see.
                return this.data;
            }
        }

        /// <summary>
        /// message.
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
        }

        /// <summary>
        /// value.
        /// </summary>
        public int Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Nothing assigns these fields outside the constructors, so type, message and value are
        /// fixed once the object is built.
        /// </summary>
        BluetoothEventTypes type;
        byte[] data;
        string message;
        int value;
    }
}
