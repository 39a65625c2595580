/*
 * Models the state of a remote device for binding and for event listeners. Identity strings and
 * the Has* flags are stored through the inherited SetProperty with their property names. Signal,
 * battery, service, roaming, RSSI and RXQUAL readings sit in plain fields and are reported through
 * their own EventHandler events instead. Each Has* flag starts false and turns true, never back,
 * the first time a matching reading is assigned, so listeners can tell a reported zero from a
 * reading never received.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using Welsaro.Components.MVVM.Classes;
    using Welsaro.Components.Messages;

    using System;

    public class RemoteDevice : ObservableObject
    {
        /// <summary>
        /// Each event carries the newly stored value; SignalStrengthChanged and BatteryLevelChanged
        /// fire only on a real change, the others on every set, and none fire from the constructor.
        /// </summary>
        public event EventHandler<GenericEventArgs<uint>> SignalStrengthChanged;
        public event EventHandler<GenericEventArgs<uint>> BatteryLevelChanged;
        public event EventHandler<GenericEventArgs<bool>> IsRoamingChanged;
        public event EventHandler<GenericEventArgs<bool>> HasServiceChanged;
        public event EventHandler<GenericEventArgs<int>> RSSIChanged;
        public event EventHandler<GenericEventArgs<uint>> RXQUALChanged;
        public event EventHandler<GenericEventArgs<uint>> BatteryChargeLevelChanged;

        /// <summary>
        /// Backing fields for the event-reported readings; the constructor writes some of them
        /// directly, so no event fires and no Has* flag turns on.
        /// </summary>
        private uint _batteryChargeLevel;
        private BatteryConnectionStatus _batteryConnectionStatus;
        private uint _batteryLevel;
        private bool _hasService;
        private bool _isRoaming;
        private int _rssi;
        private uint _rxqual;
        private uint _signalStrength;
        private AccessTechnology _accessTechnology;

        /// <summary>
        /// Identity strings default to N/A and AccessTechnology to UNKNOWN through their setters;
        /// HasService starts true while HasServiceIndicator is false, so that true means nothing
        /// until HasService is first assigned.
        /// </summary>
        public RemoteDevice()
        {
            AccessTechnology = AccessTechnology.UNKNOWN;
            this.DeviceID = "N/A";
            Name = "N/A";
            SubscriberNumber = "N/A";
            _signalStrength = 0;
            _batteryLevel = 0;
            // Written to the field, not the property, so the indicator stays false and
            // HasServiceChanged is not raised.
            _hasService = true;
            _isRoaming = false;
            HasRoamingIndicator = false;
            HasServiceIndicator = false;
            HasSignalStrength = false;
        }

        public AccessTechnology AccessTechnology
        {
            get
            {
                return _accessTechnology;
            }
            set
            {
                this.SetProperty(ref _accessTechnology, value, "AccessTechnology");
            }
        }

        private string _devieId;
        public string DeviceID
        {
            get
            {
                return _devieId;
            }
            set
            {
                this.SetProperty(ref _devieId, value, "DeviceID");
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                this.SetProperty(ref _name, value,"Name");
            }
        }

        private string _subscriberNumber;
        public string SubscriberNumber
        {
            get
            {
                return _subscriberNumber;
            }
            set
            {
                this.SetProperty(ref _subscriberNumber, value, "SubscriberNumber");
            }
        }

        public uint SignalStrength
        {
            get
            {
                return _signalStrength;
            }
            set
            {
                // The flag is raised before the equality check, so assigning 0 to a fresh instance
                // still marks strength as known even though the value is unchanged and no event
                // fires.
                if (!HasSignalStrength)
                {
                    HasSignalStrength = true;
                }

                // Repeated values return here, so SignalStrengthChanged reports only real changes.
                if (_signalStrength == value)
                {
                    return;
                }

                _signalStrength = value;
                if (SignalStrengthChanged != null)
                {
                    SignalStrengthChanged(this, new GenericEventArgs<uint>(_signalStrength));
                }
            }
        }

        public uint BatteryLevel
        {
            get
            {
                return _batteryLevel;
            }
            // Battery level has no Has* flag, and a first assignment of 0 matches the initial
            // field, returns early and raises nothing.
            set
            {
                if (_batteryLevel == value)
                {
                    return;
                }

                _batteryLevel = value;
                if (BatteryLevelChanged != null)
                {
                    BatteryLevelChanged(this, new GenericEventArgs<uint>(_batteryLevel));
                }
            }
        }

        private bool _hasSignalStrength;
        public bool HasSignalStrength
        {
            get
            {
                return _hasSignalStrength;
            }
            // The private setter means only the SignalStrength setter can turn this on.
            private set
            {
                this.SetProperty(ref _hasSignalStrength, value, "HasSignalStrength");
            }
        }

        private bool _hasServiceIndicator;
        public bool HasServiceIndicator
        {
            get
            {
                return _hasServiceIndicator;
            }
            private set
            {
                this.SetProperty(ref _hasServiceIndicator, value, "HasServiceIndicator");
            }
        }

        public bool HasService
        {

            get
            {
                return _hasService;
            }
            // No equality check: every assignment, even a repeat of the current value, raises
            // HasServiceChanged, and the first one also sets HasServiceIndicator.
            set
            {
                if (!HasServiceIndicator)
                {
                    HasServiceIndicator = true;
                }

                _hasService = value;

                if (HasServiceChanged != null)
                {
                    HasServiceChanged(this, new GenericEventArgs<bool>(_hasService));
                }
            }
        }

        private bool _hasRoamingIndicator;
        public bool HasRoamingIndicator
        {
            get
            {
                return _hasRoamingIndicator;
            }
            private set
            {
                this.SetProperty(ref _hasRoamingIndicator, value, "HasRoamingIndicator");
            }
        }

        public bool IsRoaming
        {
            get
            {
                return _isRoaming;
            }
            // Same pattern as HasService: the first set turns on HasRoamingIndicator, and each set
            // raises IsRoamingChanged whether or not the value differs.
            set
            {
                if (!HasRoamingIndicator)
                {
                    HasRoamingIndicator = true;
                }

                _isRoaming = value;

                if (IsRoamingChanged != null)
                {
                    IsRoamingChanged(this, new GenericEventArgs<bool>(_isRoaming));
                }
            }
        }

        private bool _hasBatteryChange;
        /// <summary>
        /// Shared by BatteryChargeLevel and BatteryConnectionStatus; whichever of the two is
        /// assigned first turns it on.
        /// </summary>
        public bool HasBatteryCharge
        {
            get
            {
                return _hasBatteryChange;
            }
            private set
            {
                this.SetProperty(ref _hasBatteryChange, value, "HasBatteryCharge");
            }
        }

        /// <summary>
        /// Battery charge level 
        /// </summary>
        public uint BatteryChargeLevel
        {
            get
            {
                return _batteryChargeLevel;
            }

            // Raises BatteryChargeLevelChanged on every set, passing the value just stored.
            set
            {
                if (!HasBatteryCharge)
                {
                    HasBatteryCharge = true;
                }

                _batteryChargeLevel = value;
                if (BatteryChargeLevelChanged != null)
                {
                    BatteryChargeLevelChanged(this, new GenericEventArgs<uint>(value));
                }
            }
        }

        public BatteryConnectionStatus BatteryConnectionStatus
        {
            get
            {
                return _batteryConnectionStatus;
            }

            // Marks battery charge as known but raises no event of its own, so the status can only
            // be read back from the getter.
            set
            {
                if (!HasBatteryCharge)
                {
                    HasBatteryCharge = true;
                }

                _batteryConnectionStatus = value;
            }
        }

        private bool _hasRSSI;
        public bool HasRSSI
        {
            get
            {
                return _hasRSSI;
            }
            private set
            {
                this.SetProperty(ref _hasRSSI, value, "HasRSSI");
            }
        }

        /// <summary>
        /// A signed reading, unlike the unsigned SignalStrength, so negative values are kept as
        /// given.
        /// </summary>
        public int RSSI
        {

            get
            {
                return _rssi;
            }
            // Every set turns on HasRSSI and raises RSSIChanged, even when the value is unchanged.
            set
            {
                if (!HasRSSI)
                {
                    HasRSSI = true;
                }

                _rssi = value;
                if (RSSIChanged != null)
                {
                    RSSIChanged(this, new GenericEventArgs<int>(value));
                }
            }
        }

        private bool _hasRXQUAL;
        public bool HasRXQUAL
        {
            get
            {
                return _hasRXQUAL;
            }
            private set
            {
                this.SetProperty(ref _hasRXQUAL, value, "HasRXQUAL");
            }
        }

        public uint RXQUAL
        {

            get
            {
                return _rxqual;
            }
            // Follows the RSSI pattern: the first set turns on HasRXQUAL, and each set raises
            // RXQUALChanged.
            set
            {
                if (!HasRXQUAL)
                {
                    HasRXQUAL = true;
                }

                _rxqual = value;
                if (RXQUALChanged != null)
                {
                    RXQUALChanged(this, new GenericEventArgs<uint>(value));
                }
            }
        }

        private string _linkkey;
        public string LinkKey
        {
            get
            {
                return _linkkey;
            }
            // Stored through SetProperty like the identity strings, but it starts null because the
            // constructor never assigns it.
            set
            {
                this.SetProperty(ref _linkkey, value, "LinkKey");
            }
        }
    }
}
