/*
 * Holds one channel's session data as observable properties: identity of the device and UX side,
 * dialing numbers, audio transport, timing and Qxdm logging options. It converts to and from two
 * formats. The first is a flat string dictionary that GetLogFileMetaData builds by reflection and
 * ParseLogFileMetaData reads back. The second is a fixed "metadata" XML element written by
 * GetXElement and read by ParseXElement. Every constructor starts from the same defaults, and the
 * dictionary and XML constructors then overlay only what the input supplies. Clone builds a
 * separate instance field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.TaskFramework.Devices;
using TaskFrameworkTasks = Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.TaskFramework
{
    /// <summary>
    /// Most properties store their value through SetProperty. IsQxdmConnected, InputLevel and
    /// OutputLevel are auto-properties and bypass it.
    /// </summary>
    public class ChannelMetaData : ObservableObject
    {
        /// <summary>
        /// The two values the constructors choose between for AudioStreamTransfer. Clone compares
        /// against csBluetooth to decide which constructor flag to pass.
        /// </summary>
        private const string csBluetooth = "Bluetooth";
        private const string csAnalog = "Analog";

        /// <summary>
        /// Guid.Empty until set. The dictionary format and Clone carry it; GetXElement does not
        /// write it.
        /// </summary>
        private Guid sessionGuid;
        public Guid SessionGuid
        {
            get
            {
                return sessionGuid;
            }
            set
            {
                SetProperty(ref sessionGuid, value);
            }
        }

        private Guid taskGuid;
        public Guid TaskGuid
        {
            get
            {
                return taskGuid;
            }
            set
            {
                SetProperty(ref taskGuid, value);
            }
        }

        /// <summary>
        /// The default is the version of the assembly holding ChannelMetaData. ParseXElement
        /// overwrites it with the running assembly's version instead of reading it from XML.
        /// </summary>
        private Version appVersion;
        public Version AppVersion
        {
            get
            {
                return appVersion;    
            }
            set
            {
                SetProperty(ref appVersion, value);
            }
        }

        private string make;
        public string Make
        {
            get
            {
                return make;
            }
            set
            {
                SetProperty(ref make, value);
            }
        }

        private string model;
        public string Model
        {
            get
            {
                return model;
            }
            set
            {
                SetProperty(ref model, value);
            }
        }

        private string role;
        public string Role
        {
            get
            {
                return role;
            }
            set
            {
                SetProperty(ref role, value);
            }
        }

        private string hardwareID;
        public string HardwareID
        {
            get
            {
                return hardwareID;
            }
            set
            {
                SetProperty(ref hardwareID, value);
            }
        }

        private string nomadHWSerialNumber;
        public string NomadHWSerialNumber
        {
            get
            {
                return nomadHWSerialNumber;
            }
            set
            {
                SetProperty(ref nomadHWSerialNumber, value);
            }
        }

        private string adapter;
        public string Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                SetProperty(ref adapter, value);
            }
        }

        private string deviceCode;
        public string DeviceCode
        {
            get
            {
                return deviceCode;
            }
            set
            {
                SetProperty(ref deviceCode, value);
            }
        }

        private string numberToDial;
        public string NumberToDial
        {
            get
            {
                return numberToDial;
            }
            set
            {
                SetProperty(ref numberToDial, value);
            }
        }

        private string numberDialingFrom;
        public string NumberDialingFrom
        {
            get
            {
                return numberDialingFrom;
            }
            set
            {
                SetProperty(ref numberDialingFrom, value);
            }
        }

        private string connectedDeviceName;
        public string ConnectedDeviceName
        {
            get
            {
                return connectedDeviceName;
            }
            set
            {
                SetProperty(ref connectedDeviceName, value);
            }
        }

        private string connectedDeviceID;
        public string ConnectedDeviceID
        {
            get
            {
                return connectedDeviceID;
            }
            set
            {
                SetProperty(ref connectedDeviceID, value);
            }
        }

        /// <summary>
        /// Stored as decimal text in both formats, for example 3 becomes "3", and parsed back with
        /// UInt32.Parse.
        /// </summary>
        private uint logicalChannelIndex;
        public uint LogicalChannelIndex
        {
            get
            {
                return logicalChannelIndex;
            }
            set
            {
                SetProperty(ref logicalChannelIndex, value);
            }
        }

        /// <summary>
        /// No constructor assigns this, so it starts at the enum's zero value. Both formats store
        /// it by name.
        /// </summary>
        private AudioInterface audioInterface;
        public AudioInterface AudioInterface
        {
            get
            {
                return audioInterface;
            }
            set
            {
                SetProperty(ref audioInterface, value);
            }
        }

        /// <summary>
        /// This is a free string, not an enum. The constructors only write "Bluetooth" or "Analog",
        /// but both parsers accept any text.
        /// </summary>
        private string audioStreamTransfer;
        public string AudioStreamTransfer
        {
            get
            {
                return audioStreamTransfer;
            }
            set
            {
                SetProperty(ref audioStreamTransfer, value);
            }
        }

        private string internetTimeSyncServer;
        public string InternetTimeSyncServer
        {
            get
            {
                return this.internetTimeSyncServer;
            }
            set
            {
                SetProperty(ref this.internetTimeSyncServer, value);
            }
        }

        /// <summary>
        /// This value and MobileToMobileCallTimeTolerance travel only in the dictionary format.
        /// GetXElement omits both.
        /// </summary>
        private TimeSpan bluetoothWaitBeforeAnswer;
        public TimeSpan BluetoothWaitBeforeAnswer
        {
            get
            {
                return this.bluetoothWaitBeforeAnswer;
            }
            set
            {
                SetProperty(ref this.bluetoothWaitBeforeAnswer, value);
            }
        }

        private TimeSpan mobileToMobileCallTimeTolerance;
        public TimeSpan MobileToMobileCallTimeTolerance
        {
            get
            {
                return this.mobileToMobileCallTimeTolerance;
            }
            set
            {
                SetProperty(ref this.mobileToMobileCallTimeTolerance, value);
            }
        }

        //UX CHANNEL META DATA TO22690 begin
        private string uxDeviceCode;
        public string UxDeviceCode
        {
            get
            {
                return uxDeviceCode;
            }
            set
            {
                SetProperty(ref uxDeviceCode, value);
            }
        }

        private string uxHardwareId;
        public string UxHardwareId
        {
            get
            {
                return uxHardwareId;
            }
            set
            {
                SetProperty(ref uxHardwareId, value);
            }
        }

        private string uxModel;
        public string UxModel
        {
            get
            {
                return uxModel;
            }
            set
            {
                SetProperty(ref uxModel, value);
            }
        }

        private string uxRole;
        public string UxRole
        {
            get
            {
                return uxRole;
            }
            set
            {
                SetProperty(ref uxRole, value);
            }
        }

        private string uxMake;
        public string UxMake
        {
            get
            {
                return uxMake;
            }
            set
            {
                SetProperty(ref uxMake, value);
            }
        }
        //End UX Meta Data

        private int id;
        public int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                SetProperty(ref id, value);
            }
        }

        /// <summary>
        /// The Qxdm strings are set to empty by their initializers, before any constructor body
        /// runs. CleanQxdmSetting resets them together with IsQxdmEnabled.
        /// </summary>
        private string _qxdmComPort = string.Empty;
        public string QxdmComPort
        {
            get { return _qxdmComPort; }
            set { SetProperty(ref _qxdmComPort, value); }
        }

        private string _qxdmInterfaces = string.Empty;
        public string QxdmInterfaces
        {
            get { return _qxdmInterfaces; }
            set { SetProperty(ref _qxdmInterfaces, value); }
        }


        private string _qxdmLogMask = string.Empty;        
        public string QxdmLogMask
        {
            get { return _qxdmLogMask; }
            set { SetProperty(ref _qxdmLogMask, value); }
        }
        

        /// <summary>
        /// This holds text rather than a bool. The constructor sets it to empty, and it is copied
        /// through unchanged by both parsers.
        /// </summary>
        private string _isQxdmEnabled;
        public string IsQxdmEnabled
        {
            get { return _isQxdmEnabled; }
            set { SetProperty(ref _isQxdmEnabled, value); }
        }      

        /// <summary>
        /// GetLogFileMetaData includes this through reflection, but neither parser reads it back
        /// and GetXElement does not write it.
        /// </summary>
        public string IsQxdmConnected { get; set; }

        private string dnis;
        public string Dnis
        {
            get
            {
                return dnis;
            }
            set
            {
                SetProperty(ref dnis, value);
            }
        }

        /// <summary>
        /// The dictionary path parses these with Int32.Parse. The XML path uses Convert.ToInt16, so
        /// "40000" loads from a dictionary but overflows when read from XML.
        /// </summary>
        public int InputLevel { get; set; }
        public int OutputLevel { get; set; }

        /// <summary>
        /// Sets the identity and dialing strings to empty and both GUIDs to Guid.Empty, so Clone's
        /// String.Copy calls get non-null input. UxMake and Dnis are not assigned here and start
        /// null.
        /// </summary>
        public ChannelMetaData()
        {
            this.SessionGuid = Guid.Empty;
            this.TaskGuid = Guid.Empty;
            this.AppVersion = typeof(ChannelMetaData).Assembly.GetName().Version;
            this.Make = String.Empty;
            this.Model = String.Empty;
            this.Role = String.Empty;
            this.HardwareID = String.Empty;
            this.NomadHWSerialNumber = String.Empty;
            this.Adapter = String.Empty;
            this.DeviceCode = String.Empty;
            this.NumberToDial = String.Empty;
            this.NumberDialingFrom = String.Empty;
            this.ConnectedDeviceName = String.Empty;
            this.ConnectedDeviceID = String.Empty;
            this.IsQxdmEnabled = String.Empty;
            this.InternetTimeSyncServer = String.Empty;
            this.BluetoothWaitBeforeAnswer = TimeSpan.Zero;
            this.MobileToMobileCallTimeTolerance = TimeSpan.Zero;
            this.UxDeviceCode = String.Empty;
            this.UxHardwareId = String.Empty;
            this.UxModel = String.Empty;
            this.UxRole = String.Empty;
            
            //default uses bluetooth
            if (this.AudioStreamTransfer == null)
            {
                this.AudioStreamTransfer = csBluetooth;
            }
        }

        /// <summary>
        /// For example, new ChannelMetaData(2, false) gives LogicalChannelIndex 2 and
        /// AudioStreamTransfer "Analog". All other fields keep the parameterless defaults.
        /// </summary>
        public ChannelMetaData(uint logicalChannelIndex, bool isAudioOverBluetooth = true)
            : this()
        {
            this.LogicalChannelIndex = logicalChannelIndex;
            this.AudioStreamTransfer = isAudioOverBluetooth ? csBluetooth : csAnalog;
        }



        /// <summary>
        /// Subclasses may override this method. The keys are exactly the property names that
        /// ParseLogFileMetaData looks for.
        /// </summary>
        public virtual Dictionary<String, String> GetLogFileMetaData()
        {
            var properties = new Dictionary<String, String>();
            // Keeps only properties declared by ChannelMetaData itself, so ObservableObject's
            // members are skipped. Because the type is fixed with typeof, properties that a
            // subclass adds are never listed either.
            var managedProperties = typeof(ChannelMetaData).GetProperties().Where(info => info.DeclaringType == typeof(ChannelMetaData));
            foreach (var info in managedProperties)
            {
                var value = info.GetValue(this, null);
                // ToString gives the forms that ParseLogFileMetaData expects: a hyphenated Guid, a
                // dotted Version, a TimeSpan such as "00:00:05", and an enum by name. A null value
                // becomes an empty string.
                properties.Add(info.Name, (value != null) ? value.ToString() : string.Empty);
            }
            return properties;
        }

        /// <summary>
        /// Reverses GetLogFileMetaData. Each key that is present overwrites its property, and each
        /// missing key leaves the current value. metaData must not be null. Id and IsQxdmConnected
        /// are never read back.
        /// </summary>
        public void ParseLogFileMetaData(Dictionary<String, String> metaData)
        {
            //QXDM settings
            if (metaData.ContainsKey("IsQxdmEnabled"))
            {
                this.IsQxdmEnabled = metaData["IsQxdmEnabled"];
            }

            if (metaData.ContainsKey("QxdmInterfaces"))
            {
                this.QxdmInterfaces = metaData["QxdmInterfaces"];
            }

            if (metaData.ContainsKey("QxdmComPort"))
            {
                this.QxdmComPort = metaData["QxdmComPort"];
            }

            if (metaData.ContainsKey("QxdmLogMask"))
            {
                this.QxdmLogMask = metaData["QxdmLogMask"];
            }
            
            // Guid, Version, UInt32 and Int32 parsing throw on malformed or empty text, for
            // example an empty AppVersion written for a null version. The throw stops the method,
            // and properties assigned before it keep their new values.
            if (metaData.ContainsKey("SessionGuid"))
            {
                this.SessionGuid = new Guid(metaData["SessionGuid"]);
            }

            if (metaData.ContainsKey("TaskGuid"))
            {
                this.TaskGuid = new Guid(metaData["TaskGuid"]);
            }

            if (metaData.ContainsKey("AppVersion"))
            {
                this.AppVersion = new Version(metaData["AppVersion"]);
            }

            if (metaData.ContainsKey("Make"))
            {
                this.Make = metaData["Make"];
            }

            if (metaData.ContainsKey("Model"))
            {
                this.Model = metaData["Model"];
            }

            if (metaData.ContainsKey("Role"))
            {
                this.Role = metaData["Role"];
            }

            if (metaData.ContainsKey("NumberToDial"))
            {
                this.NumberToDial = metaData["NumberToDial"];
            }

            if (metaData.ContainsKey("NumberDialingFrom"))
            {
                this.NumberDialingFrom = metaData["NumberDialingFrom"];
            }

            if (metaData.ContainsKey("ConnectedDeviceName"))
            {
                this.ConnectedDeviceName = metaData["ConnectedDeviceName"];
            }

            if (metaData.ContainsKey("ConnectedDeviceID"))
            {
                this.ConnectedDeviceID = metaData["ConnectedDeviceID"];
            }

            if (metaData.ContainsKey("LogicalChannelIndex"))
            {
                // Negative text such as "-1" throws OverflowException here.
                this.LogicalChannelIndex = UInt32.Parse(metaData["LogicalChannelIndex"]);
            }

            if (metaData.ContainsKey("Adapter"))
            {
                this.Adapter = metaData["Adapter"];
            }

            if (metaData.ContainsKey("HardwareID"))
            {
                this.HardwareID = metaData["HardwareID"];
            }

            if (metaData.ContainsKey("DeviceCode"))
            {
                this.DeviceCode = metaData["DeviceCode"];
            }

            if (metaData.ContainsKey("NomadHWSerialNumber"))
            {
                this.NomadHWSerialNumber = metaData["NomadHWSerialNumber"];
            }

            if (metaData.ContainsKey("AudioInterface"))
            {
                // Enum.Parse matches names case-sensitively and throws ArgumentException for an
                // unknown name.
                this.AudioInterface = (AudioInterface)Enum.Parse(typeof(AudioInterface), metaData["AudioInterface"]);
            }

            if (metaData.ContainsKey("InternetTimeSyncServer"))
            {
                this.InternetTimeSyncServer = metaData["InternetTimeSyncServer"];
            }

            // TryParse resets timeSpanValue to zero on failure, but the property is written only
            // on success. An unparseable value such as "abc" therefore keeps the previous setting.
            TimeSpan timeSpanValue = new TimeSpan();
            if (metaData.ContainsKey("BluetoothWaitBeforeAnswer") && TimeSpan.TryParse(metaData["BluetoothWaitBeforeAnswer"], out timeSpanValue))
            {
                this.BluetoothWaitBeforeAnswer = timeSpanValue;
            }
            if (metaData.ContainsKey("MobileToMobileCallTimeTolerance") && TimeSpan.TryParse(metaData["MobileToMobileCallTimeTolerance"], out timeSpanValue))
            {
                this.MobileToMobileCallTimeTolerance = timeSpanValue;
            }

            //UX CHANNEL META DATA TO22690 begin
            if (metaData.ContainsKey("UxDeviceCode"))
            {
                this.UxDeviceCode = metaData["UxDeviceCode"];
            }

            if (metaData.ContainsKey("UxHardwareId"))
            {
                this.UxHardwareId = metaData["UxHardwareId"];
            }

            if (metaData.ContainsKey("UxModel"))
            {
                this.UxModel = metaData["UxModel"];
            }

            if (metaData.ContainsKey("UxRole"))
            {
                this.UxRole = metaData["UxRole"];
            }

            if (metaData.ContainsKey("UxMake"))
            {
                this.UxMake = metaData["UxMake"];
            }
            //UX CHANNEL META DATA TO22690 end

            if (metaData.ContainsKey("AudioStreamTransfer"))
            {
                this.AudioStreamTransfer = metaData["AudioStreamTransfer"];
            }

            if (metaData.ContainsKey("Dnis"))
            {
                this.Dnis = metaData["Dnis"];
            }

            if (metaData.ContainsKey("InputLevel"))
            {
                InputLevel = Int32.Parse(metaData["InputLevel"]);
            }

            if (metaData.ContainsKey("OutputLevel"))
            {
                OutputLevel = Int32.Parse(metaData["OutputLevel"]);
            }
        }

        /// <summary>
        /// Starts from the defaults and applies ParseLogFileMetaData, so keys that are absent keep
        /// their default values.
        /// </summary>
        public ChannelMetaData(Dictionary<String, String> metaData)
            : this()
        {
            ParseLogFileMetaData(metaData);
        }

        /// <summary>
        /// Starts from the defaults and applies ParseXElement, so the required elements must be
        /// present or construction throws.
        /// </summary>
        public ChannelMetaData(XElement element)
            : this()
        {
            ParseXElement(element);
        }

        /// <summary>
        /// Element names are case-sensitive and must match ParseXElement exactly, including
        /// "audioStreamTransfer" and the Pascal-case Qxdm, Dnis and level tags. A null property,
        /// such as UxMake on a new instance, becomes an empty element and reads back as "". The
        /// GUIDs, AppVersion, InternetTimeSyncServer, the two TimeSpans, UxHardwareId, Id and
        /// IsQxdmConnected are not written.
        /// </summary>
        public XElement GetXElement()
        {
            return new XElement("metadata",
                new XElement("make", this.Make),
                new XElement("model", this.Model),
                new XElement("role", this.Role),
                new XElement("numbertodial", this.NumberToDial),
                new XElement("numberdialingfrom", this.NumberDialingFrom),
                new XElement("connecteddevicename", this.ConnectedDeviceName),
                new XElement("connecteddeviceid", this.ConnectedDeviceID),
                new XElement("logicalchannelindex", this.LogicalChannelIndex),
                new XElement("adapter", this.Adapter),
                new XElement("hardwareid", this.HardwareID),
                new XElement("devicecode", this.DeviceCode),
                new XElement("nomadhwserialnumber", this.NomadHWSerialNumber),
                new XElement("audiointerface", this.AudioInterface),
                new XElement("audioStreamTransfer", this.AudioStreamTransfer),
                //UX CHANNEL META DATA TO22690 begin
                new XElement("uxmake", this.UxMake),
                new XElement("uxmodel", this.UxModel),
                new XElement("uxrole", this.UxRole),
                new XElement("uxdevicecode", this.UxDeviceCode),
                //UX Meta Data TO22690 end
                new XElement("IsQxdmEnabled", this.IsQxdmEnabled),
                new XElement("QxdmComPort", this.QxdmComPort),
                new XElement("QxdmInterfaces", this.QxdmInterfaces),
                new XElement("QxdmLogMask", this.QxdmLogMask),
                new XElement("Dnis", this.Dnis),
                new XElement("OutputLevel", this.OutputLevel),
                new XElement("InputLevel", this.InputLevel)
                );
        }


        /// <summary>
        /// The first ten elements, make through hardwareid, are required. Element returns null for
        /// a missing child, and the .Value access then throws NullReferenceException. All later
        /// elements are optional and keep their current values when absent.
        /// </summary>
        public void ParseXElement(XElement xelement)
        {
            this.Make = xelement.Element("make").Value;
            this.Model = xelement.Element("model").Value;
            this.Role = xelement.Element("role").Value;
            this.NumberToDial = xelement.Element("numbertodial").Value;
            this.NumberDialingFrom = xelement.Element("numberdialingfrom").Value;
            this.ConnectedDeviceName = xelement.Element("connecteddevicename").Value;
            this.ConnectedDeviceID = xelement.Element("connecteddeviceid").Value;
            this.LogicalChannelIndex = UInt32.Parse(xelement.Element("logicalchannelindex").Value);
            this.Adapter = xelement.Element("adapter").Value;
            this.HardwareID = xelement.Element("hardwareid").Value;

            if (xelement.Element("devicecode") != null)
            {
                this.DeviceCode = xelement.Element("devicecode").Value;
            }

            if (xelement.Element("nomadhwserialnumber") != null)
            {
                this.NomadHWSerialNumber = xelement.Element("nomadhwserialnumber").Value;
            }

            // An empty audiointerface element is skipped, so it leaves AudioInterface unchanged
            // instead of making Enum.Parse throw.
            if (xelement.Element("audiointerface") != null && !String.IsNullOrEmpty(xelement.Element("audiointerface").Value))
            {
                this.AudioInterface = (AudioInterface)Enum.Parse(typeof(AudioInterface), xelement.Element("audiointerface").Value);
            }

            //UX CHANNEL META DATA TO22690 begin
            if (xelement.Element("uxdevicecode") != null)
            {
                this.UxDeviceCode = xelement.Element("uxdevicecode").Value;
            }

            if (xelement.Element("audioStreamTransfer") != null)
            {
                this.AudioStreamTransfer = xelement.Element("audioStreamTransfer").Value;
            }

            if (xelement.Element("uxmake") != null)
            {
                this.UxMake = xelement.Element("uxmake").Value;
            }

            if (xelement.Element("uxmodel") != null)
            {
                this.UxModel = xelement.Element("uxmodel").Value;
            }

            if (xelement.Element("uxrole") != null)
            {
                this.UxRole = xelement.Element("uxrole").Value;
            }
            //UX CHANNEL META DATA TO22690 end

            //QXDM
            if (xelement.Element("QxdmComPort") != null)
            {
                this.QxdmComPort = xelement.Element("QxdmComPort").Value;
            }
            if (xelement.Element("QxdmInterfaces") != null)
            {
                this.QxdmInterfaces = xelement.Element("QxdmInterfaces").Value;
            }
            if (xelement.Element("QxdmLogMask") != null)
            {
                this.QxdmLogMask = xelement.Element("QxdmLogMask").Value;
            }
            if (xelement.Element("IsQxdmEnabled") != null)
            {
                this.IsQxdmEnabled = xelement.Element("IsQxdmEnabled").Value;
            }

            if (xelement.Element("Dnis") != null)
            {
                this.Dnis = xelement.Element("Dnis").Value;
            }

            // The version always comes from the assembly running this code, replacing any earlier
            // value.
            this.AppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            if (xelement.Element("InputLevel") != null)
            {
                // Convert.ToInt16 accepts only -32768 to 32767; "40000" throws OverflowException.
                // The result is widened to int.
                InputLevel = Convert.ToInt16(xelement.Element("InputLevel").Value);
            }

            if (xelement.Element("OutputLevel") != null)
            {
                OutputLevel = Convert.ToInt16(xelement.Element("OutputLevel").Value);
            }
        }

        /// <summary>
        /// Copies field by field onto an instance built by the index-and-transfer constructor.
        /// String.Copy throws on null, so Adapter through Role, and AudioStreamTransfer, must be
        /// non-null. AppVersion must also be non-null for ToString. The Qxdm strings fall back to
        /// empty through ??. Id and IsQxdmConnected keep their defaults in the clone.
        /// </summary>
        public ChannelMetaData Clone()
        {
            // Any AudioStreamTransfer other than exactly "Bluetooth" passes false, and the
            // constructor picks "Analog". The later copy of AudioStreamTransfer then restores the
            // real string, so "USB" stays "USB".
            ChannelMetaData cloned = new ChannelMetaData(this.LogicalChannelIndex, this.AudioStreamTransfer == csBluetooth) { 
                Adapter = String.Copy(this.Adapter),
                AppVersion = new Version(this.AppVersion.ToString()),
                ConnectedDeviceID = String.Copy(this.ConnectedDeviceID),
                ConnectedDeviceName = String.Copy(this.ConnectedDeviceName),
                HardwareID = String.Copy(this.HardwareID),
                DeviceCode = String.Copy(this.DeviceCode),
                NomadHWSerialNumber = String.Copy(this.NomadHWSerialNumber),
                Make = String.Copy(this.Make),
                Model = String.Copy(this.Model),
                NumberDialingFrom = String.Copy(this.NumberDialingFrom),
                NumberToDial = String.Copy(this.NumberToDial),
                Role = String.Copy(this.Role),
                SessionGuid = new Guid(this.SessionGuid.ToByteArray()),
                TaskGuid = new Guid(this.TaskGuid.ToByteArray()),
                AudioInterface = this.AudioInterface,
                InternetTimeSyncServer = this.InternetTimeSyncServer,
                BluetoothWaitBeforeAnswer = this.BluetoothWaitBeforeAnswer,
                MobileToMobileCallTimeTolerance = this.MobileToMobileCallTimeTolerance,
                QxdmComPort = String.Copy(this.QxdmComPort ?? String.Empty),
                QxdmInterfaces = String.Copy(this.QxdmInterfaces ?? String.Empty),
                QxdmLogMask = String.Copy(this.QxdmLogMask ?? String.Empty),
                IsQxdmEnabled = String.Copy(this.IsQxdmEnabled ?? String.Empty)
            };

            //UX CHANNEL META DATA TO22690 begin
            if (!String.IsNullOrEmpty(this.UxDeviceCode))
            {
                // The Ux values and Dnis may be null, since the constructor leaves UxMake and Dnis
                // unset. Null and empty both become empty in the clone rather than reaching
                // String.Copy.
                cloned.UxDeviceCode =String.Copy(this.UxDeviceCode);
            }
            else
            {
                cloned.UxDeviceCode = String.Empty;
            }

            if (!String.IsNullOrEmpty(this.UxHardwareId))
            {
                cloned.UxHardwareId =String.Copy(this.UxHardwareId);
            }
            else
            {
                cloned.UxHardwareId = String.Empty;
            }

            if (!String.IsNullOrEmpty(this.UxModel))
            {
            cloned.UxModel =String.Copy(this.UxModel);
            }
            else
            {
                cloned.UxModel = String.Empty;
            }

            if (!String.IsNullOrEmpty(this.UxRole))
            {
                cloned.UxRole =String.Copy(this.UxRole);
            }
            else
            {
                cloned.UxRole = String.Empty;
            }
            
            if (!String.IsNullOrEmpty(this.UxMake))
            {
                cloned.UxMake =String.Copy(this.UxMake);
            }
            else
            {
                cloned.UxMake = String.Empty;
            }
            //UX CHANNEL META DATA TO22690 end

            cloned.AudioStreamTransfer = String.Copy(this.AudioStreamTransfer);

            if (!String.IsNullOrEmpty(this.Dnis))
            {
                cloned.Dnis = String.Copy(this.Dnis);
            }
            else
            {
                cloned.Dnis = String.Empty;
            }

            cloned.InputLevel = this.InputLevel;
            cloned.OutputLevel = this.OutputLevel;
            return cloned;
        }

        /// <summary>
        /// The chained assignment runs right to left, and each setter receives String.Empty, so all
        /// four values end empty. IsQxdmConnected is not touched.
        /// </summary>
        public void CleanQxdmSetting()
        {
            //reset Qxdm settings
            this.QxdmComPort = this.QxdmInterfaces = this.QxdmLogMask = this.IsQxdmEnabled = String.Empty;
        }
    }
}
