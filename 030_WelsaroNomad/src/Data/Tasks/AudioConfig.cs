using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Welsaro.Components.MVVM;
using System.Xml.Linq;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware.Interfaces;

namespace Welsaro.Nomad.Data.Tasks
{
    /// <summary>
    /// Audio call options. They persist through GetXElement and ParseElement and raise change
    /// notification through SetProperty.
    /// </summary>
    public class AudioConfig : ViewModelBase
    {
        /// <summary>
        /// These are plain delegate fields, not events, and XmlIgnore keeps them out of
        /// XmlSerializer output. They are invoked only when SetProperty reports a change.
        /// </summary>
        [XmlIgnore]
        public Action<AudioInterface> AudioInterfaceChanged = null;

        [XmlIgnore]
        public Action<BluetoothHfpVersion> HFPVersionChanged = null;

        #region PRIVATE VARIABLES

        private bool isMDMEnabled;
        private bool isAutoRedialEnabled = true;
        private bool isAutoAnswerEnabled = true;
        private uint autoRedialWaitTimeSeconds;
        private string remoteBTAddress;
        private string linkKey;
        private AudioInterface audioInterface;
        private int inputLevel;
        private int outputLevel;
        private int bluetoothInputLevel;
        private int bluetoothOutputLevel;
        private BluetoothHfpVersion hFPVersion;
        private AudioSampleRate _SampleRate;
        #endregion

        #region Constructor
        /// <summary>
        /// Defaults are 215/165 for the non-Bluetooth levels, 16/16 for the Bluetooth levels, a 5
        /// second redial wait, HFP 1.5 and 8000 sample rate. The callbacks are still null here, so
        /// no change notification is delivered during construction.
        /// </summary>
        public AudioConfig()
        {
            this.AudioInterface = AudioInterface.Analog;
            this.BluetoothInputLevel = 16;
            this.BluetoothOutputLevel = 16;
            this.InputLevel = 215;
            this.OutputLevel = 165;
            this.IsMDMEnabled = true;
            this.IsAutoRedialEnabled = true;
            this.IsAutoAnswerEnabled = true;
            this.AutoRedialWaitTimeSeconds = 5;
            this.RemoteBTAddress = string.Empty;
            this.LinkKey = string.Empty;
            this.HFPVersion = BluetoothHfpVersion.V1_5;
            this.SampleRate = AudioSampleRate.Rate8kHz;
        }
        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets remote BT address.
        /// This property is current only being used only in Map-Of-Calls (MOC) package.
        /// </summary>
        public string RemoteBTAddress
        {
            get { return remoteBTAddress; }
            set { SetProperty<string>(ref remoteBTAddress, value, "RemoteBTAddress"); }
        }

        /// <summary>
        /// Gets or sets the link key which is the secret key to control access to a service.
        /// This property is current only being used only in Map-Of-Calls (MOC) package.
        /// </summary>
        public string LinkKey
        {
            get { return linkKey; }
            set { SetProperty<string>(ref linkKey, value, "LinkKey"); }
        }

        /// <summary>
        /// Gets or sets the preferred audio type.
        /// This property is currently being used in OLS call, re-dial and map of calls packages.
        /// </summary>
        public AudioInterface AudioInterface
        {
            get { return audioInterface; }
            set
            {
                // The callback runs only when SetProperty returns true, so assigning the same
                // value again does not invoke it.
                if (SetProperty<AudioInterface>(ref audioInterface, value, "AudioInterface"))
                {
                    OnAudioInterfaceChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the bluetooth headset profile (HFP) version.
        /// This property is currently being used in OLS call, re-dial and map of calls packages
        /// or at any place where specifying the preferred audio interface is needed.
        /// </summary>
        public BluetoothHfpVersion HFPVersion
        {
            get { return hFPVersion; }
            set
            {
                if (SetProperty<BluetoothHfpVersion>(ref hFPVersion, value, "HFPVersion"))
                {
                    OnHFPVersionChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the audio sample rate.
        /// This property is currently being used in OLS call, re-dial and map of calls packages
        /// or at any place where capturing audio is needed. By increasing sample rate, 
        /// we can improve audio quality but will also need more space for captured audio files.
        /// </summary>
        public AudioSampleRate SampleRate
        {
            get { return _SampleRate; }
            set { SetProperty<AudioSampleRate>(ref _SampleRate, value, "SampleRate"); }
        }

        /// <summary>
        /// Gets or sets whether Welsaro Diagnose Monitor (MDM) is enabled or not. 
        /// This property is currently being used in OLS call, re-dial and map of calls packages.
        /// </summary>
        public bool IsMDMEnabled
        {
            get { return isMDMEnabled; }
            set
            {
                SetProperty<bool>(ref isMDMEnabled, value, "IsMDMEnabled");
            }
        }
        /// <summary>
        /// Gets or sets whether redial is enabled or not. 
        /// This property is currently being used in OLS re-dial package.
        /// </summary>
        public bool IsAutoRedialEnabled
        {
            get { return isAutoRedialEnabled; }
            set
            {
                SetProperty<bool>(ref isAutoRedialEnabled, value, "IsAutoRedialEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether auto-answer is enabled or not. 
        /// This property is currently being used in OLS mt package.
        /// </summary>
        public bool IsAutoAnswerEnabled
        {
            get { return isAutoAnswerEnabled; }
            set
            {
                SetProperty<bool>(ref isAutoAnswerEnabled, value, "IsAutoAnswerEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the wait time in seconds before we call the next call again. 
        /// This property is currently being used in OLS re-dial package.
        /// </summary>
        public uint AutoRedialWaitTimeSeconds
        {
            get { return autoRedialWaitTimeSeconds; }
            set
            {
                SetProperty<uint>(ref autoRedialWaitTimeSeconds, value, "AutoRedialWaitTimeSeconds");
            }
        }

        /// <summary>
        /// Gets or sets the input volume for any audio interface other than Bluetooth.
        /// This property is currently being used in OLS call, re-dial and map of calls packages.
        /// </summary>
        public int InputLevel
        {
            get { return inputLevel; }
            set
            {
                SetProperty<int>(ref inputLevel, value, "InputLevel");
            }
        }

        /// <summary>
        /// Gets or sets the output volume for any audio interface other than Bluetooth.
        /// This property is currently being used in OLS call, re-dial and map of calls packages.
        /// </summary>
        public int OutputLevel
        {
            get { return outputLevel; }
            set
            {
                SetProperty<int>(ref outputLevel, value, "OutputLevel");
            }
        }

        /// <summary>
        /// Gets or sets the input volume only forBluetooth audio interface.
        /// This property is currently being used in OLS call, re-dial and map of calls packages.
        /// </summary>
        public int BluetoothInputLevel
        {
            get { return bluetoothInputLevel; }
            set
            {
                SetProperty<int>(ref bluetoothInputLevel, value, "BluetoothInputLevel");
            }
        }

        /// <summary>
        /// Gets or sets the output volume only for Bluetooth audio interface.
        /// This property is currently being used in OLS call, re-dial and map of calls packages.
        /// </summary>
        public int BluetoothOutputLevel
        {
            get { return bluetoothOutputLevel; }
            set
            {
                SetProperty<int>(ref bluetoothOutputLevel, value, "BluetoothOutputLevel");
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Public, so a caller can push the current value to the callback without changing it. It
        /// does nothing while no callback is assigned.
        /// </summary>
        public void OnAudioInterfaceChanged()
        {
            if (AudioInterfaceChanged != null)
            {
                AudioInterfaceChanged(this.AudioInterface);
            }
        }

        public void OnHFPVersionChanged()
        {
            if (HFPVersionChanged != null)
            {
                HFPVersionChanged(this.HFPVersion);
            }
        }

        /// <summary>
        /// Creates a mirrorred deep copy of the current audio config properties. 
        /// </summary>
        /// <returns></returns>
        public AudioConfig Clone()
        {
            // The copy starts from constructor defaults, and each property is then overwritten.
            // The callbacks are not copied, so the clone has none.
            AudioConfig config = new AudioConfig();

            config.BluetoothInputLevel = this.BluetoothInputLevel;
            config.BluetoothOutputLevel = this.BluetoothOutputLevel;
            config.InputLevel = this.InputLevel;
            config.IsMDMEnabled = this.IsMDMEnabled;
            config.OutputLevel = this.OutputLevel;
            config.IsAutoRedialEnabled = this.IsAutoRedialEnabled;
            config.IsAutoAnswerEnabled = this.IsAutoAnswerEnabled;
            config.AutoRedialWaitTimeSeconds = this.AutoRedialWaitTimeSeconds;
            config.RemoteBTAddress = this.RemoteBTAddress;
            config.LinkKey = this.LinkKey;
            config.HFPVersion = this.HFPVersion;
            config.SampleRate = this.SampleRate;

            // Every branch assigns the source value unchanged, so the result equals a direct copy.
            switch (this.AudioInterface)
            {
                case AudioInterface.Analog:
                    config.AudioInterface = AudioInterface.Analog;
                    break;
                case AudioInterface.Bluetooth:
                    config.AudioInterface = AudioInterface.Bluetooth;
                    break;
                default:
                    config.AudioInterface = this.AudioInterface;
                    break;
            }

            return config;
        }

        /// <summary>
        /// Gets the xml representation of current option object properties.
        /// </summary>
        /// <returns>Xml representation of current option object properties.</returns>
        public XElement GetXElement()
        {

            // XAttribute writes enum names and lower-case true/false. ParseElement reads them back
            // with Enum.Parse and bool.Parse, which accept these forms. Null strings are written
            // as empty.
            return new XElement("audioconfig",
                                    new XAttribute("audiointerface", AudioInterface),
                                    new XAttribute("ismdmenabled", IsMDMEnabled),
                                    new XAttribute("inputlevel", InputLevel),
                                    new XAttribute("outputlevel", OutputLevel),
                                    new XAttribute("btinputlevel", BluetoothInputLevel),
                                    new XAttribute("btoutputlevel", BluetoothOutputLevel),
                                    new XAttribute("isautoredialenabled", IsAutoRedialEnabled),
                                    new XAttribute("isautoanswerenabled", IsAutoAnswerEnabled),
                                    new XAttribute("autoredialwaittimeseconds", AutoRedialWaitTimeSeconds),
                                    new XAttribute("remotebtaddress", RemoteBTAddress ?? string.Empty),
                                    new XAttribute("linkkey", LinkKey ?? string.Empty),
                                    new XAttribute("hfpversion", HFPVersion),
                                    new XAttribute("samplerate", SampleRate)

                                    );
        }

        /// <summary>
        /// Parses the specified Xml node.
        /// </summary>
        /// <param name="element">Xml element.</param>
        public void ParseElement(XElement element)
        {

            // Every attribute is optional, and a missing one leaves the current value as it is. A
            // malformed value throws after earlier attributes have already been applied, so the
            // object is left partly updated.
            if (IsAttributeValid(element, "audiointerface"))
            {
                // Enum.Parse also accepts numeric text, including numbers that match no named
                // member.
                this.AudioInterface = (AudioInterface)Enum.Parse(typeof(AudioInterface), element.Attribute("audiointerface").Value);
            }

            if (IsAttributeValid(element, "ismdmenabled"))
            {
                this.IsMDMEnabled = bool.Parse(element.Attribute("ismdmenabled").Value);
            }

            if (IsAttributeValid(element, "inputlevel"))
            {
                this.InputLevel = int.Parse(element.Attribute("inputlevel").Value);
            }

            if (IsAttributeValid(element, "outputlevel"))
            {
                this.OutputLevel = int.Parse(element.Attribute("outputlevel").Value);
            }

            if (IsAttributeValid(element, "btinputlevel"))
            {
                this.BluetoothInputLevel = int.Parse(element.Attribute("btinputlevel").Value);
            }

            if (IsAttributeValid(element, "btoutputlevel"))
            {
                this.BluetoothOutputLevel = int.Parse(element.Attribute("btoutputlevel").Value);
            }

            if (IsAttributeValid(element, "isautoredialenabled"))
            {
                this.IsAutoRedialEnabled = bool.Parse(element.Attribute("isautoredialenabled").Value);
            }

            if (IsAttributeValid(element, "isautoanswerenabled"))
            {
                this.IsAutoAnswerEnabled = bool.Parse(element.Attribute("isautoanswerenabled").Value);
            }

            if (IsAttributeValid(element, "autoredialwaittimeseconds"))
            {
                // uint.Parse throws for negative text, so a stored "-1" fails here instead of
                // wrapping around.
                this.AutoRedialWaitTimeSeconds = uint.Parse(element.Attribute("autoredialwaittimeseconds").Value);
            }

            if (IsAttributeValid(element, "remotebtaddress"))
            {
                this.RemoteBTAddress = element.Attribute("remotebtaddress").Value;
            }

            if (IsAttributeValid(element, "linkkey"))
            {
                this.LinkKey = element.Attribute("linkkey").Value;
            }

            if (IsAttributeValid(element, "hfpversion"))
            {
                this.HFPVersion = (BluetoothHfpVersion)Enum.Parse(typeof(BluetoothHfpVersion), element.Attribute("hfpversion").Value);
            }

            if (IsAttributeValid(element, "samplerate"))
            {
                this.SampleRate = (AudioSampleRate)Enum.Parse(typeof(AudioSampleRate), element.Attribute("samplerate").Value);
            }
        }

        /// <summary>
        /// Gets string representation of the all audio configuration options.
        /// </summary>
        /// <returns>Full string representation of all audio configuration options.</returns>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();

            str.AppendLine("--- Audio Configuration ---");
            str.AppendFormat("Audio Interface: {0}", Enum.GetName(typeof(AudioInterface), AudioInterface));
            str.AppendLine();
            str.AppendFormat("MDM Enable: {0}", IsMDMEnabled);
            str.AppendLine();
            str.AppendFormat("Auto-Redial Enabled: {0}", IsAutoRedialEnabled);
            str.AppendLine();
            str.AppendFormat("Auto-Redial Wait Time: {0} seconds", AutoRedialWaitTimeSeconds);
            str.AppendLine();
            str.AppendFormat("Auto-Answer Enabled: {0}", IsAutoAnswerEnabled);
            str.AppendLine();

            // Only the interfaces listed below print their levels. Any other interface prints no
            // level lines.
            switch (this.AudioInterface)
            {
                case AudioInterface.Analog:
                case AudioInterface.LocalExternalBluetoothDevice:
                case AudioInterface.LineIn:
                case AudioInterface.LineOut:
                    str.AppendFormat("Input Level: {0}", this.InputLevel);

                    str.AppendLine();
                    str.AppendFormat("Output Level: {0}", this.OutputLevel);
                    str.AppendLine();
                    break;
                // Only the Bluetooth input level goes through ConvertToBTVolume. The output level
                // is printed as stored.
                case AudioInterface.Bluetooth:
                case AudioInterface.ExternalBluetooth:
                    //On the older miroria bluetooth headsets, increasing/decreasing the volume on the set translates to
                    //decreasing/increasing the volume value on the AudioControl device.  This is the workaround until 
                    //firmware is updated so that both set and software have the same behavior.
                    str.AppendFormat("Bluetooth Input Level: {0}", ConvertToBTVolume(this.BluetoothInputLevel));
                    str.AppendLine();
                    str.AppendFormat("Bluetooth Output Level: {0}", this.BluetoothOutputLevel);
                    str.AppendLine();
                    // Any version other than V1_5 is shown as "1.6".
                    str.AppendFormat("HFPVersion: {0}", this.HFPVersion == BluetoothHfpVersion.V1_5 ? "1.5" : "1.6");
                    str.AppendLine();
                    break;
            }

            str.AppendLine();

            return str.ToString();
        }

        #endregion

        /// <summary>
        /// Checks only that the attribute is present. An empty value still passes and then fails
        /// int.Parse, bool.Parse or Enum.Parse, but is accepted for the string properties.
        /// </summary>
        private bool IsAttributeValid(XElement element, string attributename)
        {
            return element.Attribute(attributename) != null;
        }

        /// <summary>
        /// Conversion the BT volume so that more volume is higher and less volume is lower.
        /// </summary>
        /// <param name="valToConvert">Value to convert.</param>
        /// <returns>Converted value.</returns>
        private static int ConvertToBTVolume(int valToConvert)
        {
            // Mirrors the 1–16 scale, e.g. 16 becomes 1 and 1 becomes 16. The default 16 is
            // displayed as 1.
            return 17 - valToConvert;
        }
    }
}
