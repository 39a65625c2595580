using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Welsaro.Components.MVVM;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.PTT;

using Miroria.Components.Shared;
using Welsaro.Components;
using Welsaro.Components.Messages;
using log4net;

namespace Welsaro.Components.PTT
{
    /// <summary>
    /// Provides the required methods for managing PTT sessions
    /// </summary>
    public abstract class PTTProviderBase : ViewModelBase, IPTTProvider
    {
        /// <summary>
        /// Static and overwritten by every constructor, so the most recently constructed provider's
        /// callback receives all log output.
        /// </summary>
        public static LogCallback LogCallback;

        #region Members
        #region Backing
        private IPTTDevice _activeDevice;
        private bool _isSessionActive;
        #endregion

        #endregion

        #region Constructor
        public PTTProviderBase(LogCallback loggingCallback)
        {
            LogCallback = loggingCallback;
            AllDevices = new List<IPTTDevice>();
            SessionDevices = new List<IPTTDevice>();
            // Each derived type gets a logger named after its own runtime type.
            LogTo = LogManager.GetLogger(string.Format("{0} " , GetType()));
        }
        #endregion 

        #region Events
        /// <summary>
        /// Provides a notification when the provider discovery has completed
        /// </summary>
        public event EventHandler DiscoverDevicesDone;

        /// <summary>
        /// Provides a notification when a PTT event has been received
        /// </summary>
        public event EventHandler<PTTEventArgs> PTTEventRx;

        /// <summary>
        /// Provides a notification when the provider cannot communicate with the device
        /// </summary>
        public event EventHandler CommunicationError;
        #endregion

        #region Properties
        protected ILog LogTo {get; private set; }

        /// <summary>
        /// All discovered devices are located within AllDevices
        /// </summary>
        public List<IPTTDevice> AllDevices { get; private set; }

        /// <summary>
        /// All devices currently participating within the PTT session
        /// </summary>
        public List<IPTTDevice> SessionDevices { get; private set; }

        /// <summary>
        /// Gets the information of the discovered device at the given index
        /// </summary>
        public abstract PTTBtSrvcDevice GetDeviceInfo(int index);
        #endregion

        #region Methods
        #region IPTTProvider
        /// <summary>
        /// Discovers PTT compatible Bluetooth devices
        /// </summary>
        public virtual void DiscoverDevices()
        {
            LogTo.Info("Starting Device Discovery");
            // Clears the list even in derived classes that discover nothing, so the earlier
            // results are gone.
            AllDevices.Clear();
        }

        /// <summary>
        /// Adds a new device to the PTT session
        /// </summary>
        /// <param name="device">A device from AllDevices</param>
        /// <returns>True if the device is successfully added, false otherwise</returns>
        public virtual bool AddDeviceToSession(IPTTDevice device)
        {
            LogTo.InfoFormat("Adding device to PTT session: {0}", device);
            // Duplicates are not checked, so adding a device twice lists it twice.
            SessionDevices.Add(device);
            return true;
        }
        /// <summary>
        /// After calling AddDeviceToSession for each device you with to participate within a PTT call
        /// you should call StartSession.  Not all PTT implementations have a session start and this method may
        /// not be required by these vendors
        /// </summary>
        /// <returns>True if the session has successfully been started, false otherwise</returns>
        public virtual bool StartSession()
        {
            LogTo.Info("Attempting to start PTT session");
            return true;
        }

        /// <summary>
        /// When you are done participating within a PTT call call EndSession.  Not all PTT implementations have a session end and this method may
        /// not be required by these vendors
        /// </summary>
        /// <returns>True if the session has successfully been ended, false otherwise</returns>
        public virtual bool EndSession()
        {
            LogTo.Info("Attempting to end PTT session");
            return true;
        }
        #endregion

        #region Public Methods
        internal virtual bool SetActiveDevice(IPTTDevice device)
        {
            LogTo.InfoFormat("Setting new active device: {0}", device);
            ActiveDevice = device;
            return true;
        }

        /// <summary>
        /// Some vendors require this call to identify what type of device will be
        /// contacted while within a PTT session
        /// </summary>
        internal virtual bool SetSendSelectTarget(BT_TARGET_TYPE targetType)
        {
            LogTo.InfoFormat("Setting new target type: {0}", Enum.GetName(typeof(BT_TARGET_TYPE), targetType));
            return true;
        }
        #endregion

        #region Events
        internal virtual bool EndCall()
        {
            LogTo.Info("Attempting to end PTT call");
            return true;
        }

        internal virtual bool SendPTTDown()
        {
            LogTo.Info("Sending PTT down");
            return true;
        }

        internal virtual bool SendPTTUp()
        {
            LogTo.Info("Sending PTT up");
            return true;
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// The current device transmitting within the session
        /// </summary>
        public IPTTDevice ActiveDevice
        {
            get { return _activeDevice; }
            // The setter is private, so the active device only changes through SetActiveDevice.
            private set { SetProperty(ref _activeDevice, value); }
        }
		/// <summary>
		/// Is a PTT session is currently active
		/// </summary>
        public bool IsSessionActive
        {
            get { return _isSessionActive; }
            protected set { SetProperty(ref _isSessionActive, value); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Throws if no active device has been set.
        /// </summary>
        protected void CheckActiveDevice()
        {
            if(ActiveDevice == null)
            {
                throw new Exception("Active device cannot be null");
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// For providers to notify the user that device discovery has completed
        /// </summary>
        protected void OnDiscoverDevicesDone()
        {
            LogTo.Info("Done discovering devices");
            EventHandler handler = DiscoverDevicesDone;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Provider to notify of a new PTT event.  Only 1 device should throw this event.  But will notifiy all
        /// devices of the event
        /// </summary>
        /// <param name="resultCode">Result code of the event</param>
        /// <param name="eventType">The type fo event  that occurred</param>
        /// <param name="senderAddress">Who sent the event</param>
        /// <param name="timeStampUTC">When the event was sent(according to the vendor PTT unit)</param>
        protected void OnPTTEventRx(int resultCode, PTTEvent eventType, string senderAddress, DateTime timeStampUTC)
        {
            EventHandler<PTTEventArgs> handler = PTTEventRx;

            if (handler != null)
            {
                handler(this, new PTTEventArgs(resultCode, eventType, senderAddress, timeStampUTC));
            }

            // Writes a log line for each session device whose address matches the sender exactly;
            // a device listed twice is logged twice.
            foreach(var device in SessionDevices)
            {
                if (device.Address != senderAddress) continue;

                // The message is built with a result code of 0 whatever resultCode was passed in.
                var msg = new PTTEventMessage(GetHeader(), 0, eventType, senderAddress, timeStampUTC);

                if (LogCallback != null)
                {
                    LogCallback(msg.GetString(true));
                }
            }
        }

        protected void OnCommError()
        {
            EventHandler handler = CommunicationError;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Provider to notify of a new PTT event.  Only 1 device should throw this event.  But will notifiy all
        /// devices of the event
        /// </summary>
        /// <param name="e">EventArgs describing the PTT event</param>
        protected void OnPTTEventRx(PTTEventArgs e)
        {
            EventHandler<PTTEventArgs> handler = PTTEventRx;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        private MessageHeader GetHeader()
        {
            return new MessageHeader(0, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0);
        }
    }
}
