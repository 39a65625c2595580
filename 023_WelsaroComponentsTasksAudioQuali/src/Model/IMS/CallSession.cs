/*
 * Wraps an untyped session object and controls its playback and recording by reflection. It reads
 * and writes the PLAY_FILE_PATH and RECORD_FILE_PATH properties by name and calls the PlayFile and
 * RecordFile methods with a start/stop flag. Each control method logs and returns false when the
 * reflective call fails; otherwise it returns the wrapped method's bool result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using Welsaro.Components.Tasks.AudioQuality.Model.Util;

namespace Welsaro.Components.Tasks.AudioQuality.Model.IMS
{
    public class CallSession
    {
        #region Member Variables

        static private ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(CallSession).Name));

        /// <summary>
        /// The wrapped object may be null, which IsValid reports. Every other member reaches it
        /// only through member names.
        /// </summary>
        private readonly object _sessionInstance;

        #endregion Member Variables

        #region Constructors

        public CallSession(object instance)
        {
            _sessionInstance = instance;
        }

        #endregion Constructors

        #region Public Properties

        public bool IsValid { get { return _sessionInstance != null; } }

        public string RecordFilePath
        {
            get { return (string)SaferReflection.GetPropertyValue(_sessionInstance, "RECORD_FILE_PATH"); }
            set { SaferReflection.SetPropertyValue(_sessionInstance, "RECORD_FILE_PATH", value); }
        }

        public string PlayFilePath
        {
            get { return (string)SaferReflection.GetPropertyValue(_sessionInstance, "PLAY_FILE_PATH"); }
            set { SaferReflection.SetPropertyValue(_sessionInstance, "PLAY_FILE_PATH", value); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// A null filepath keeps the PLAY_FILE_PATH already set. A given path is stored before
        /// PlayFile(true, false) runs, so playback starts from that file. The second argument is
        /// the loop flag and is always false.
        /// </summary>
        public bool StartAudio(string filepath = null)
        {
            if (filepath != null)
            {
                PlayFilePath = filepath;
            }

            object obj;

            if (!SaferReflection.TryCallMethod(_sessionInstance, "PlayFile", new object[] { true, false /* Loop */ }, out obj))
            {
                LogTo.Error("Failed to invoke PlayAudioFile method");
                return false;
            }

            return (bool)obj;
        }

        /// <summary>
        /// Calls the same PlayFile method with false as the first argument to stop playback, again
        /// without looping.
        /// </summary>
        public bool StopAudio()
        {
            object obj;

            if (!SaferReflection.TryCallMethod(_sessionInstance, "PlayFile", new object[] { false, false /* Loop */ }, out obj))
            {
                LogTo.Error("Failed to invoke PlayAudioFile method");
                return false;
            }

            return (bool)obj;
        }

        /// <summary>
        /// Works like StartAudio: an optional path replaces RECORD_FILE_PATH before
        /// RecordFile(true) is called.
        /// </summary>
        public bool StartRecording(string filepath = null)
        {
            if (filepath != null)
            {
                RecordFilePath = filepath;
            }

            object obj;

            if (!SaferReflection.TryCallMethod(_sessionInstance, "RecordFile", new object[] { true }, out obj))
            {
                LogTo.Error("Failed to invoke RecordAudioFile method");
                return false;
            }

            return (bool)obj;
        }

        public bool StopRecording()
        {
            object obj;

            if (!SaferReflection.TryCallMethod(_sessionInstance, "RecordFile", new object[] { false }, out obj))
            {
                LogTo.Error("Failed to invoke RecordAudioFile method");
                return false;
            }

            return (bool)obj;
        }

        /// <summary>
        /// Treats sessions as a sequence of key/value pairs read by reflection and ignores the
        /// keys. For each pair it counts into the value from zero, restarting at each pair, and
        /// returns the first item found at position index. For example, with lists of 2 and 3 items
        /// and index 2, it returns the second list's third item. It returns null if sessions is not
        /// enumerable, as soon as a pair's value is not enumerable, or if no list is long enough.
        /// </summary>
        public static object GetSession(Int32 index, object sessions)
        {
            if (!(sessions is IEnumerable))
            {
                return null;
            }

            foreach (var pair in (sessions as IEnumerable))
            {
                var key = SaferReflection.GetPropertyValue(pair, "Key");
                var value = SaferReflection.GetPropertyValue(pair, "Value");

                if (!(value is IEnumerable))
                {
                    return null;
                }

                var i = 0;
                foreach (var obj in (value as IEnumerable))
                {
                    if (i.Equals(index))
                    {
                        return obj;
                    }
                    ++i;
                }
            }

            return null;
        }

        #endregion Public Methods
    }
}
