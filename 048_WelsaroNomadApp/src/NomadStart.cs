using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using log4net;
using Miroria.Activation;
using Miroria.Components.Hardware.Source;
using Miroria.Components.Shared;
using Welsaro.Components.GPS;
using Welsaro.Components.PTT;
using Welsaro.Components.Scoring;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Nomad.Data.RTTM;
using Welsaro.Nomad.Mocks;

namespace Welsaro.Nomad.App
{
    /// <summary>
    /// The program's start, step by step: the licence, the shared state, the POLQA licence, the
    /// devices, GPS and PTT. App runs the steps in this order and opens the main window with what
    /// they made; nothing runs before the licence is granted.
    /// </summary>
    public class NomadStart
    {
        /// <summary>
        /// While the working directory holds this file the program drives the mock devices.
        /// </summary>
        public const string MockDevicesFile = "MockDevices.txt";

        private static readonly ILog LogTo = LogManager.GetLogger(typeof(NomadStart).Name);

        public NomadStart(Settings settings)
        {
            Settings = settings;
            Devices = new List<IAudioDevice>();
        }

        public Settings Settings { get; private set; }

        /// <summary>
        /// Why the licence was not granted: the server's message, or the start's own.
        /// </summary>
        public string ActivationMessage { get; private set; }

        /// <summary>
        /// The POLQA licence's answer: P.863 may be offered.
        /// </summary>
        public bool AllowP863 { get; private set; }

        public List<IAudioDevice> Devices { get; private set; }

        public IGPSProvider Gps { get; private set; }

        public IPTTProvider PTTProvider { get; private set; }

        /// <summary>
        /// Validates the kept secure code or, without one, activates with the customer code and
        /// e-mail that askForActivation keeps in the settings. Any refusal or failure gives false.
        /// </summary>
        public bool Activate(Func<bool> askForActivation)
        {
            ClientActivation.FingerPrint = GetFingerPrint();
            if (!string.IsNullOrEmpty(Settings.ActivationServerUrl))
            {
                ClientActivation.PrefixServerMap[string.Empty] = new Uri(Settings.ActivationServerUrl);
            }

            try
            {
                string secureCode = Settings.SecureCode;
                bool activated;
                if (!string.IsNullOrEmpty(secureCode))
                {
                    activated = ClientActivation.ValidateActivation(Settings.CustomerCode, ref secureCode);
                }
                else
                {
                    if (!askForActivation())
                    {
                        ActivationMessage = "The program has not been activated.";
                        return false;
                    }

                    var activationValues = new Dictionary<string, string> { { "Email", Settings.Email } };
                    activated = ClientActivation.Activate(Settings.CustomerCode, ref activationValues, false, true, ref secureCode);
                    string datumBase;
                    if (activated && activationValues.TryGetValue("datumbase", out datumBase))
                    {
                        RttmDataRequestEntity.DatumBaseAddress = datumBase;
                    }
                }

                if (!activated)
                {
                    ActivationMessage = "The activation server did not accept this program's activation.";
                    return false;
                }

                Settings.SecureCode = secureCode;
                Settings.Save();
                return true;
            }
            catch (Exception ex)
            {
                LogTo.Error("Activation failed", ex);
                ActivationMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The shared state in the app data folder and the task parts' registrations in tasks.config.
        /// </summary>
        public void InitializeSharedState()
        {
            SharedCompnentInfo.Instance.InitializeDebugMode();
            var provider = ComponentProvider.UniqueInstance;
        }

        /// <summary>
        /// Asks the POLQA licence server for the program's channels; its answer allows P.863.
        /// </summary>
        public void ActivatePolqa()
        {
            AllowP863 = new PolqaLicenseManager().Activate(Settings.PolqaUserName, Settings.PolqaPassword, Settings.PolqaPool,
                Settings.PolqaHost, Settings.PolqaLicenseType, Settings.PolqaUseExisting, SharedCompnentInfo.Instance.SerialNumber,
                SharedCompnentInfo.Instance.ChannelCount, Settings.PolqaLicenseCategory);
        }

        /// <summary>
        /// The Nomad boxes found (their firmware written beside the program), or the mock devices
        /// while the working directory holds MockDevices.txt. The shared state gets the box serial
        /// number and the channel count.
        /// </summary>
        public void CreateDevices()
        {
            if (File.Exists(MockDevicesFile))
            {
                Devices.Add(new MockHydraDevice());
                Devices.Add(new MockLandLineDevice());
            }
            else
            {
                var workingDirectory = Environment.CurrentDirectory;
                Environment.CurrentDirectory = FirmwareExtractor.OutputDirectory;
                try
                {
                    Devices.AddRange(NomadDeviceFactory.Create(true, false).Values.Where(device => device != null));
                }
                finally
                {
                    Environment.CurrentDirectory = workingDirectory;
                }
            }

            SharedCompnentInfo.Instance.SerialNumber = Devices.Select(device => device.SerialNumber).FirstOrDefault();
            SharedCompnentInfo.Instance.ChannelCount = Devices.Sum(device => device.AudioChannels.Length);
        }

        /// <summary>
        /// The NMEA receiver on the port in the settings, else the Garmin USB receiver.
        /// </summary>
        public void StartGps()
        {
            GPSProvider gps = string.IsNullOrEmpty(Settings.GpsPortName)
                ? (GPSProvider)GarminGPS.Instance
                : new SerialPortNMEAGPS(Settings.GpsPortName);
            gps.InitGPS();
            Gps = gps;
        }

        /// <summary>
        /// The PTT adapter with its handsets discovered.
        /// </summary>
        public void StartPTT()
        {
            var provider = new PTTProvider(message => LogTo.Debug(message));
            provider.DiscoverDevices();
            PTTProvider = provider;
        }

        private static string GetFingerPrint()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .FirstOrDefault(mac => !string.IsNullOrEmpty(mac));
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + address));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
