/*
 * Holds the result of a successful activation reply: the activation code, the user-rights and
 * settings XML fragments, and an expiry date paired with a flag that says whether that date was
 * actually parsed. Each value is set by the constructor and can be reassigned through its
 * property.
 */
using System;

namespace com.veldelix.Activation
{
    public class ActivationData
    {
        private string _activationCode;
        private string _userRightsXml;
		private string _settingsXml;
        private DateTime _activationValidUntil;
        /// <summary>
        /// When false, the value in _activationValidUntil was not parsed from a reply and should
        /// not be read as a real expiry.
        /// </summary>
        private bool _activationValidUntilIsValid;

        public bool ActivationValidUntilIsValid
        {
            get { return _activationValidUntilIsValid; }
            set { _activationValidUntilIsValid = value; }
        }

        /// <summary>
        /// All five values are stored as given, with no checks, so null strings and any date are
        /// accepted.
        /// </summary>
        public ActivationData(string activationCode, string userRightsXml, string settingsXml, DateTime activationValidUntil, bool activationValidUntilIsValid)
        {
            _activationCode = activationCode;
            _userRightsXml = userRightsXml;
			_settingsXml = settingsXml;
            _activationValidUntil = activationValidUntil;
            _activationValidUntilIsValid = activationValidUntilIsValid;
        }

        public string ActivationCode
        {
            get { return _activationCode; }
            set { _activationCode = value; }
        }

        public string UserRightsXml
        {
            get { return _userRightsXml; }
            set { _userRightsXml = value; }
        }

		public string SettingsXml
		{
			get { return _settingsXml; }
			set { _settingsXml = value; }
		}

        public DateTime ActivationValidUntil
        {
            get { return _activationValidUntil; }
            set { _activationValidUntil = value; }
        }
    }
}
