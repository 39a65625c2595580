using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welsaro.Components.PTT
{
    /// <summary>
    /// Represents a PTT device provider
    /// </summary>
    public interface IPTTProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the list of devices discovered during the last call to ::DiscoverDevices().
        /// </summary>
        List<IPTTDevice> AllDevices { get; }

        /// <summary>
        /// Returns the list of devices that have been added to the current active session.
        /// </summary>
        List<IPTTDevice> SessionDevices { get; }

        /// <summary>
        /// Raised when device discovery has completed.
        /// </summary>
        event EventHandler DiscoverDevicesDone;

        /// <summary>
        /// Raised when events occur as devices interact with one another such as End Call or Talk Burst Start/End.
        /// </summary>
        event EventHandler<PTTEventArgs> PTTEventRx;

        /// <summary>
        /// Raised when an event has occurred that causes the provider to be unable to communicate with the PTT Komodo Service.
        /// </summary>
        event EventHandler CommunicationError;

        /// <summary>
        /// Begins the internal device discovery procedure.
        /// </summary>
        /// <remarks>
        /// This makes a call to the Komodo Service to find all PTT-enabled devices available. A device appears in this list in any one of the following
        /// states:
        /// <br />
        /// <ol>
        ///   <li>Paired</li>
        ///   <li>In Range</li>
        ///   <li>PTT enabled via the SRVC service that is present in the PTTService UUID</li>
        /// </ol>
        /// </remarks>
        void DiscoverDevices();

        /// <summary>
        /// Retrieves device information for the specified index.
        /// </summary>
        /// <param name="index">The ordinal index of the device in the ::AllDevices activity list</param>
        PTTBtSrvcDevice GetDeviceInfo(int index);

        /// <summary>
        /// Adds the specified device to the current Komodo session.
        /// </summary>
        /// <remarks>Once devices are added to the session, they begin listening for PTT talk burst events.</remarks>
        bool AddDeviceToSession(IPTTDevice device);

        /// <summary>
        /// Begins a PTT session.
        /// </summary>
        bool StartSession();

        /// <summary>
        /// Ends the current PTT session.
        /// </summary>
        /// <remarks>This will end all current talk bursts and calls. Devices must be re-added to start a new session.</remarks>
        bool EndSession();
    }
}
