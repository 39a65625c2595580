/*
 * Wraps an untyped client object and exposes its registration status, call sessions, auto-answer
 * setting and codec list through reflective member lookups by name. The constructor builds a
 * ConnectionInfo from the same object. Session stays null until a caller assigns it. Register
 * calls the wrapped Register method and returns its bool result, or logs and returns false if the
 * call cannot be made.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using Welsaro.Components.Tasks.AudioQuality.Model.Util;

namespace Welsaro.Components.Tasks.AudioQuality.Model.IMS
{
    [System.Obsolete("Old Version of software.")]
    public class ImsClient
    {
        #region Member Variables

        static private ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(ImsClient).Name));

        private readonly object _instance;

        #endregion Member Variables

        #region Constructors

        public ImsClient(object imsClient)
        {
            _instance = imsClient;
            Connection = new ConnectionInfo(_instance);
        }

        #endregion Constructors

        #region Public Properties

        public ConnectionInfo Connection { get; set; }

        public CallSession Session { get; set; }

        public int RegistrationStatus
        {
            get { return (int)SaferReflection.GetPropertyValue(_instance, "REGISTRATION_STATUS"); }
            set { SaferReflection.SetPropertyValue(_instance, "REGISTRATION_STATUS", value); }
        }

        public object Sessions { get { return SaferReflection.GetFieldValue(_instance, "m_callSessions"); } }

        /// <summary>
        /// Auto-answer is held in two places: the client's AUTO_ANSWER flag and the
        /// AUTO_ANSWER_TYPE property of the object in field m_autoAnswerType. The getter reads only
        /// the type and returns true when it equals 1. The setter writes both, using type 1 for
        /// true and 0 for false, and changes nothing if the field cannot be read.
        /// </summary>
        public bool AutoAnswerAudio
        {
            get
            {
                object obj;

                if (!SaferReflection.TryGetFieldValue(_instance, "m_autoAnswerType", out obj))
                {
                    LogTo.Error("Unable to get auto answer type value");
                    return false;
                }

                return ((int)SaferReflection.GetPropertyValue(obj, "AUTO_ANSWER_TYPE")).Equals(1 /* AUTO_ANSWER_AUDIO */);
            }
            set
            {
                object obj;

                if (!SaferReflection.TryGetFieldValue(_instance, "m_autoAnswerType", out obj))
                {
                    LogTo.ErrorFormat("Unable to set auto answer type to {0}", value);
                    return;
                }

                SaferReflection.SetPropertyValue(_instance, "AUTO_ANSWER", value);
                SaferReflection.SetPropertyValue(obj, "AUTO_ANSWER_TYPE", value ? (int)1 /* AUTO_ANSWER_AUDIO */ : (int)0 /* AUTO_ANSWER_NONE */ );
            }
        }

        #endregion Public Properties

        #region Private Properties

        private object Codecs { get { return SaferReflection.GetPropertyValue(_instance, "CODECS"); } }

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Rebuilds the wrapped CODECS collection in place. The target enum type comes from the
        /// runtime type of its first element, so an empty or non-enumerable collection is left
        /// untouched. Otherwise the collection is cleared and each CodecType is converted by its
        /// integer value; a CodecType of value 3 becomes the wrapped enum member with value 3. An
        /// empty which leaves no codecs.
        /// </summary>
        public void SetCodec(IEnumerable<ConnectionInformation.CodecType> which)
        {
            var codecs = Codecs;

            if (!(codecs is System.Collections.IEnumerable))
            {
                return;
            }

            var codecEnum = (from object codec in (codecs as System.Collections.IEnumerable) select codec.GetType()).FirstOrDefault();

            if (codecEnum == null)
                return;

            SaferReflection.CallMethod(codecs, "Clear");

            foreach (var codec in which.Select(codecType => System.Enum.ToObject(codecEnum, (int)codecType)))
            {
                SaferReflection.CallMethod(codecs, "Add", codec);
            }

            // Writes the edited collection object back through the CODECS property.
            SaferReflection.SetPropertyValue(_instance, "CODECS", codecs);
        }

        public bool Register()
        {
            object obj;

            if (!SaferReflection.TryCallMethod(_instance, "Register", null, out obj))
            {
                LogTo.Error("Failed to invoke Register method");
                return false;
            }

            return (bool)obj;
        }

        #endregion Public Methods
    }
}
