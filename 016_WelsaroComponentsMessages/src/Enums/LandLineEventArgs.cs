using System;

namespace Welsaro.Components.Messages.Enums
{
    /// <summary>
    /// LandLine Events.
    /// </summary>
    public class LandLineEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        public LandLineEventArgs(LandLineStatusEventType type)
        {
            // Only the type is set here. Data and Message stay null and Value stays 0, so
            // listeners should read Type first to know which other properties carry meaning.
            this.type = type;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="data">Msg data bytes.</param>
        public LandLineEventArgs(LandLineStatusEventType type, byte[] data)
        {
            this.type = type;
            // The array is kept by reference, not copied, and a null array is stored as given.
            this.data = data;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="message">Message data</param>
        public LandLineEventArgs(LandLineStatusEventType type, string message)
        {
            this.type = type;
            this.message = message;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="value">integer value.</param>
        public LandLineEventArgs(LandLineStatusEventType type, int value)
        {
            this.type = type;
            // Value also stays 0 in every other constructor, so a 0 alone cannot show whether a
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
        public LandLineEventArgs(LandLineStatusEventType type, string message, int value, byte[] data)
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
        public LandLineStatusEventType Type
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
                // This returns the stored array itself, so writing to it changes what later
                // readers of Data see.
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
        private LandLineStatusEventType type;
        private byte[] data;
        private string message;
        private int value;
    }
}
