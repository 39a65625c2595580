/*
 * Defines an activation error that carries two flags, whether the activation must be redone and
 * whether the same attempt may be retried, plus subclasses that each fix or accept a message and
 * hard-code both flags. Callers can catch the base type and branch on the flags rather than on the
 * concrete subclass. Both flags have public setters, so a handler can still change them after the
 * exception is built.
 */
using System;

namespace com.veldelix.activation.exceptions
{
    public class ActivationException : Exception
    {

        /// <summary>
        /// True when the current activation cannot be kept and a new one is needed; each subclass
        /// fixes it through its base constructor call.
        /// </summary>
        private bool reactivationRequired;

        public bool ReactivationRequired
        {
            get { return reactivationRequired; }
            set { this.reactivationRequired = value; }
        }

        /// <summary>
        /// True when repeating the request may succeed, as the response, request id, server version
        /// and internal error subclasses signal.
        /// </summary>
        private bool canRetry;

        public bool CanRetry
        {
            get { return canRetry; }
            set { this.canRetry = value; }
        }

        public ActivationException(string msg, bool reactivationRequired, bool canRetry)
            : base(msg)
        {
            this.reactivationRequired = reactivationRequired;
            this.canRetry = canRetry;
        }

        /// <summary>
        /// Same as the other constructor but keeps the underlying cause as the inner exception; no
        /// subclass here calls it.
        /// </summary>
        public ActivationException(string msg, bool reactivationRequired, bool canRetry, Exception innerException)
            : base(msg, innerException)
        {
            this.reactivationRequired = reactivationRequired;
            this.canRetry = canRetry;
        }

    }


    public class NoResponseOrUnknownResponseFromServer : ActivationException
    {

        public NoResponseOrUnknownResponseFromServer() : base("Missing or invalid activation server response", false, true) { }

    }

    public class NoActivationFoundForClient : ActivationException
    {

        /// <summary>
        /// Like MissingParameter, both flags are false, so neither reactivation nor retry is
        /// signalled.
        /// </summary>
        public NoActivationFoundForClient() : base("Could not find activation for this client.", false, false) { }

    }

    public class LicenseNotForActivation : ActivationException
    {

        /// <summary>
        /// The only subclass that sets both flags true.
        /// </summary>
        public LicenseNotForActivation() : base("The customer activation code is not valid for this application", true, true) { }

    }

    public class InvalidActivation : ActivationException
    {

        public InvalidActivation() : base("This activation is not valid", true, false) { }

    }

    public class CustomerActivationCodeNotFound : ActivationException
    {

        /// <summary>
        /// The caller supplies the message; reactivation is required and retry is not, as for the
        /// expiry subclasses.
        /// </summary>
        public CustomerActivationCodeNotFound(string msg) : base(msg, true, false) { }

    }

    public class ClientMismatchException : ActivationException
    {

        public ClientMismatchException() : base("The client does not own this activation.", true, false) { }

    }

    public class ActivationExpired : ActivationException
    {

        public ActivationExpired(string msg) : base(msg, true, false) { }

    }

    public class RequestIdMismatch : ActivationException
    {

        public RequestIdMismatch() : base("The request id returned from the server is not correct.", false, true) { }

    }

    public class NoMoreLicensesException : ActivationException
    {

        /// <summary>
        /// Retry is allowed without reactivation, and the caller supplies the message.
        /// </summary>
        public NoMoreLicensesException(string msg) : base(msg, false, true) { }

    }

    public class MissingParameter : ActivationException
    {

        public MissingParameter(string msg) : base(msg, false, false) { }

    }

    public class LicenseNotActive : ActivationException
    {

        public LicenseNotActive() : base("License is not active", true, false) { }

    }


    public class InternalError : ActivationException
    {

        public InternalError() : base("An internal server error occurred.", false, true) { }

    }


    public class UnsupportedActivationServerVersion : ActivationException
    {

        public UnsupportedActivationServerVersion() : base("Unsupported activation server version.", false, true) { }

    }


    public class LicenseExpired : ActivationException
    {

        public LicenseExpired(string msg) : base(msg, true, false) { }

    }

}
