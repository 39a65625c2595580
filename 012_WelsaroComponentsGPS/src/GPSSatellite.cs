/*
 * Holds one satellite's vehicle ID, SNR, elevation, azimuth and status as unsigned integers. Each
 * setter raises PropertyChanged with its property name, even when the value is unchanged, and
 * GPSProvider relays these events as a "Satellites" change.
 */
using System.ComponentModel;

namespace Welsaro.Components.GPS
{
    /// <summary>
    /// Values are stored exactly as assigned; no range is checked, so degrees outside 0–360 are
    /// kept.
    /// </summary>
    public class GPSSatellite : IGPSSatellite, INotifyPropertyChanged
    {
        private uint _azimuthDegrees;
        private uint _elevationDegrees;
        private uint _snr;
        private uint _spaceVehicleID;
        private uint _status;

        public uint SpaceVehicleID
        {
            get { return _spaceVehicleID; }
            set
            {
                _spaceVehicleID = value;
                OnPropertyChanged("SpaceVehicleID");
            }
        }

        public uint SNR
        {
            get { return _snr; }
            set
            {
                _snr = value;
                OnPropertyChanged("SNR");
            }
        }

        public uint ElevationDegrees
        {
            get { return _elevationDegrees; }
            set
            {
                _elevationDegrees = value;
                OnPropertyChanged("ElevationDegrees");
            }
        }

        public uint AzimuthDegrees
        {
            get { return _azimuthDegrees; }
            set
            {
                _azimuthDegrees = value;
                OnPropertyChanged("AzimuthDegrees");
            }
        }

        public uint Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler.
            var temp = PropertyChanged;
            if (temp != null) temp(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
