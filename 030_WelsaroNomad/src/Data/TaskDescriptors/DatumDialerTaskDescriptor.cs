/*
 * Describes a data dialer task whose configuration is fixed in the constructor: it is not user
 * configurable, needs no audio adapter or audio server, and offers a single external device. The
 * only data carried between instances are five device strings (make, model, role, code, number).
 * These travel out through GetXElement and MetaData, back in through the two Parse overloads, and
 * across through Clone. ScoringAlgorithm, IgnoreCDRDuringCompletion and LogFilePath are not part
 * of any of these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.TaskExtensions;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Data.TaskDescriptors
{
    /// <summary>
    /// TaskDescriptor for the Quaredex Data Dialer.
    /// </summary>
    public class DatumDialerTaskDescriptor : TaskDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatumDialerTaskDescriptor" /> class.
        /// </summary>
        public DatumDialerTaskDescriptor()
        {
            // The device strings start empty rather than null because GetXElement puts them into
            // XAttribute values, and the XAttribute constructor throws on a null value.
            this.DeviceMake = string.Empty;
            this.DeviceModel = string.Empty;
            this.DeviceRole = string.Empty;
            this.DeviceCode = string.Empty;
            this.DeviceNumber = string.Empty;

            // Marked valid from the start; nothing in this class changes it.
            this.IsValid = true;

            this.CanRevertToIncomplete = true;

            // The display names are fixed here and never rebuilt from flags, unlike in the call
            // performance descriptor.
            this.TaskType = TaskType.DATUM_DIALER;
            this.FriendlyTaskClassName = "Quaredex Data Dialer";
            this.FriendlyTaskTypeName = "Quaredex Data Dialer";
            this.FriendlySummaryTaskClassName = "DD";
            // Copies FriendlyTaskTypeName, so it must stay after the line that sets that name.
            this.FriendlySummaryTaskTypeName = FriendlyTaskTypeName;
            // The label contains a line break, so it shows on two lines.
            this.ConfigurationLabel = "Quaredex Data \r\nDialer";
            this.NeedsAudioAdapter = false;
            this.IsUserConfigurable = false;
            this.AllowEmail = false;
            this.CanUserAdjustAudioLevels = false;
            this.NeedsExternalDevice = false;
            this.NeedsAudioServer = false;
            this.RequiresNumberDialingFrom = true;
            this.RequiresNumberToDial = true;
            this.AllowVariableAudioInterface = false;
            // The device list has a single entry, so this task offers no choice of external
            // device.
            this.AvailableExternalDevices = new ExternalDevice[] { ExternalDevice.QuaredexDataDialer };
            this.DefaultAudioInterface = Welsaro.Components.TaskFramework.Devices.AudioInterface.NomadAudioCS;

            this.CanCompleteSelf = false; // Whether the task knows it's complete based on its own results
        }

        /// <summary>
        /// Gets the log file path.
        /// </summary>
        /// <value>
        /// The log file path.
        /// </value>
        public string LogFilePath
        {
            // A plain auto-property: unlike the other properties it does not go through
            // SetProperty, and it is not written by GetXElement or MetaData or copied by Clone.
            get;
            set;
        }

        /// <summary>
        /// Gets the x element.
        /// </summary>
        /// <returns></returns>
        public override XElement GetXElement()
        {
            // Produces a taskdescriptor element whose type attribute is the TaskType name, with
            // one descriptorfield per device string. The last descriptorfield has no attributes,
            // so if this output is passed back to Parse(XElement), that element is removed from
            // the tree.
            return new XElement("taskdescriptor",
                new XAttribute("type", Enum.GetName(typeof(TaskType), this.TaskType)),
                new XElement("descriptorfield", new XAttribute("name", "DeviceMake"), new XAttribute("value", this.DeviceMake)),
                new XElement("descriptorfield", new XAttribute("name", "DeviceModel"), new XAttribute("value", this.DeviceModel)),
                new XElement("descriptorfield", new XAttribute("name", "DeviceRole"), new XAttribute("value", this.DeviceRole)),
                new XElement("descriptorfield", new XAttribute("name", "DeviceCode"), new XAttribute("value", this.DeviceCode)),
                new XElement("descriptorfield", new XAttribute("name", "DeviceNumber"), new XAttribute("value", this.DeviceNumber)),
                new XElement("descriptorfield"));
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override TaskDescriptor Clone()
        {
            // The copy starts from the constructor defaults and takes only the five device
            // strings. ScoringAlgorithm, IgnoreCDRDuringCompletion, LogFilePath and any base
            // settings changed after construction are not carried over.
            return new DatumDialerTaskDescriptor()
            {
                DeviceMake = this.DeviceMake,
                DeviceModel = this.DeviceModel,
                DeviceRole = this.DeviceRole,
                DeviceCode = this.DeviceCode,
                DeviceNumber = this.DeviceNumber,
            };
        }

        /// <summary>
        /// Parses the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void Parse(XElement element)
        {
            // ToList takes a snapshot of the children so that elements can be removed inside the
            // loop. Removing elements from a live Elements sequence while enumerating it can cut
            // the enumeration short.
            foreach (XElement childElement in element.Elements("descriptorfield").ToList())
            {
                XAttribute nameAttribute = childElement.Attribute("name");
                XAttribute valueAttribute = childElement.Attribute("value");

                if (nameAttribute == null || valueAttribute == null)
                {
                    // A descriptorfield lacking a name or value is deleted from the caller's
                    // element, so this method changes the XML passed in, not just this descriptor.
                    childElement.Remove();
                    continue;
                }

                // Names match case-sensitively here, unlike the call performance descriptor's
                // lower-cased keys; an unknown or differently cased name is ignored.
                switch (childElement.Attribute("name").Value)
                {
                    case "DeviceMake":
                        this.DeviceMake = valueAttribute.Value;
                        break;
                    case "DeviceModel":
                        this.DeviceModel = valueAttribute.Value;
                        break;
                    case "DeviceRole":
                        this.DeviceRole = valueAttribute.Value;
                        break;
                    case "DeviceCode":
                        this.DeviceCode = valueAttribute.Value;
                        break;
                    case "DeviceNumber":
                        this.DeviceNumber = valueAttribute.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Parses the specified metadata.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        public override void Parse(Dictionary<string, string> metadata)
        {
            // All five keys are required: a missing one throws KeyNotFoundException, and the keys
            // before it have already been applied by then. A TaskType entry, if present, is not
            // read.
            this.DeviceMake = metadata["DeviceMake"];
            this.DeviceModel = metadata["DeviceModel"];
            this.DeviceCode = metadata["DeviceCode"];
            this.DeviceRole = metadata["DeviceRole"];
            this.DeviceNumber = metadata["DeviceNumber"];
        }

        /// <summary>
        /// Gets the meta data.
        /// </summary>
        /// <value>
        /// The meta data.
        /// </value>
        [XmlIgnore]
        public override Dictionary<string, string> MetaData
        {
            get
            {
                // A new dictionary is built on each read. TaskType is always DATUM_DIALER whatever
                // the TaskType property holds, and the strings are stored as they are, null
                // included.
                return new Dictionary<string, string>
                {
                    { "TaskType", Enum.GetName(typeof(TaskType), TaskType.DATUM_DIALER) },
                    { "DeviceMake", this.DeviceMake },
                    { "DeviceModel", this.DeviceModel },
                    { "DeviceRole", this.DeviceRole },
                    { "DeviceCode", this.DeviceCode },
                    { "DeviceNumber", this.DeviceNumber }
                };
            }
        }

         #region Properties

        /// <summary>
        /// Gets or sets the device code.
        /// </summary>
        /// <value>
        /// The device code.
        /// </value>
        private string deviceCode;
        public string DeviceCode
        {
            get
            {
                return deviceCode;
            }

            set
            {
                this.SetProperty(ref deviceCode, value, nameof(DeviceCode));
            }
        }

        /// <summary>
        /// Gets or sets the device number.
        /// </summary>
        /// <value>
        /// The device number.
        /// </value>
        private string deviceNumber;
        public string DeviceNumber
        {
            get
            {
                return deviceNumber;
            }

            set
            {
                this.SetProperty(ref deviceNumber, value, nameof(DeviceNumber));
            }
        }

        /// <summary>
        /// Gets or sets the device make.
        /// </summary>
        /// <value>
        /// The device make.
        /// </value>
        private string deviceMake;
        public string DeviceMake
        {
            get
            {
                return deviceMake;
            }

            set
            {
                this.SetProperty(ref deviceMake, value, nameof(DeviceMake));
            }
        }

        /// <summary>
        /// Gets or sets the device model.
        /// </summary>
        /// <value>
        /// The device model.
        /// </value>
        private string deviceModel;
        public string DeviceModel
        {
            get
            {
                return deviceModel;
            }

            set
            {
                this.SetProperty(ref deviceModel, value, nameof(DeviceModel));
            }
        }

        /// <summary>
        /// Gets or sets the device role.
        /// </summary>
        /// <value>
        /// The device role.
        /// </value>
        private string deviceRole;
        public string DeviceRole
        {
            get
            {
                return deviceRole;
            }

            set
            {
                this.SetProperty(ref deviceRole, value, nameof(DeviceRole));
            }
        }

        /// <summary>
        /// Gets or sets the scoring algorithm.
        /// </summary>
        /// <value>
        /// The scoring algorithm.
        /// </value>
        private ScoreModel scoringAlgorithm;
        public ScoreModel ScoringAlgorithm
        {
            get
            {
                return scoringAlgorithm;
            }

            set
            {
                this.SetProperty(ref scoringAlgorithm, value, nameof(ScoringAlgorithm));
            }
        }

        private bool ignoreCDRDuringCompletion;
        public bool IgnoreCDRDuringCompletion
        {
            get
            {
                return ignoreCDRDuringCompletion;
            }

            set
            {
                this.SetProperty(ref ignoreCDRDuringCompletion, value, nameof(IgnoreCDRDuringCompletion));
            }
        }
        #endregion
    }
}
