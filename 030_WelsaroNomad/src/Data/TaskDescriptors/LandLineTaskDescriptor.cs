/*
 * Describes a landline call task and converts it to and from its stored forms. Each setting is
 * assigned through SetProperty, and MetaData builds a fresh name-to-string dictionary from the
 * current values. GetXElement writes that dictionary as descriptorfield elements, with the task
 * type as an attribute. Parse(XElement) gathers the descriptorfield pairs into a dictionary and
 * passes it to Parse(dictionary), which sets only the keys it finds. CompleteData reports every
 * run as complete.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Serialization;

using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Data.TaskDescriptors
{
    /// <summary>
    /// Landline call task descriptor (LLMOVQ, LLMTVQ, LLMO2MTVQ, LLMT2MOVQ): calls placed or
    /// answered on the landline module, with the same schedule fields as the call performance task.
    /// The task class name "Landline" is what TaskChannelLogger's merge rule looks for.
    /// </summary>
    public sealed class LandLineTaskDescriptor : TaskDescriptor
    {
        /// <summary>
        /// Number of call attempts. The constructor starts it at 100, and it is stored under the
        /// "Attempts" key in MetaData.
        /// </summary>
        private int attempts;
        public int Attempts
        {
            get { return attempts; }
            set { this.SetProperty(ref attempts, value, nameof(Attempts)); }
        }

        /// <summary>
        /// Access timeout in seconds, 45 by default.
        /// </summary>
        private int accessTimeoutSeconds;
        public int AccessTimeoutSeconds
        {
            get { return accessTimeoutSeconds; }
            set { this.SetProperty(ref accessTimeoutSeconds, value, nameof(AccessTimeoutSeconds)); }
        }

        /// <summary>
        /// Call duration in seconds, 60 by default.
        /// </summary>
        private int durationSeconds;
        public int DurationSeconds
        {
            get { return durationSeconds; }
            set { this.SetProperty(ref durationSeconds, value, nameof(DurationSeconds)); }
        }

        /// <summary>
        /// Wait duration in seconds, 30 by default.
        /// </summary>
        private int waitDurationSeconds;
        public int WaitDurationSeconds
        {
            get { return waitDurationSeconds; }
            set { this.SetProperty(ref waitDurationSeconds, value, nameof(WaitDurationSeconds)); }
        }

        /// <summary>
        /// Written by enum name into MetaData and read back with Enum.Parse, so a renamed member
        /// breaks files that were saved with the old name.
        /// </summary>
        private CallInitMode callInitMode;
        public CallInitMode CallInitMode
        {
            get { return callInitMode; }
            set { this.SetProperty(ref callInitMode, value, nameof(CallInitMode)); }
        }

        /// <summary>
        /// Starts as an empty string. If it is set to null, MetaData carries a null value and
        /// GetXElement leaves the field out.
        /// </summary>
        private string numberToDial;
        public string NumberToDial
        {
            get { return numberToDial; }
            set { this.SetProperty(ref numberToDial, value, nameof(NumberToDial)); }
        }

        private string numberDialingFrom;
        public string NumberDialingFrom
        {
            get { return numberDialingFrom; }
            set { this.SetProperty(ref numberDialingFrom, value, nameof(NumberDialingFrom)); }
        }

        public LandLineTaskDescriptor()
        {
            CanRevertToIncomplete = true;
            this.FriendlyTaskClassName = "Landline";
            this.FriendlySummaryTaskClassName = "LL";
            // LLMOVQ is the starting type. Parse replaces it when the metadata holds a TaskType
            // key.
            this.TaskType = TaskType.LLMOVQ;
            this.IsUserConfigurable = true;
            this.AllowEmail = true;

            this.Attempts = 100;
            this.AccessTimeoutSeconds = 45;
            this.DurationSeconds = 60;
            this.WaitDurationSeconds = 30;
            this.CallInitMode = CallInitMode.Fixed;
            this.NumberToDial = string.Empty;
            this.NumberDialingFrom = string.Empty;
            this.DefaultAudioInterface = Welsaro.Components.TaskFramework.Devices.AudioInterface.LandLine;
            // NONE is the only external device offered for this task.
            this.AvailableExternalDevices = new[] { ExternalDevice.NONE };
        }

        protected override void OnTaskTypeChanged()
        {
            // Only the four landline types get a name. Any other type leaves FriendlyTaskTypeName
            // as it was.
            switch (this.TaskType)
            {
                case TaskType.LLMOVQ:
                    this.FriendlyTaskTypeName = "Landline Originated with Voice Quality";
                    break;
                case TaskType.LLMTVQ:
                    this.FriendlyTaskTypeName = "Landline Terminated with Voice Quality";
                    break;
                case TaskType.LLMO2MTVQ:
                    this.FriendlyTaskTypeName = "Landline Originated to Mobile Terminated with Voice Quality";
                    break;
                case TaskType.LLMT2MOVQ:
                    this.FriendlyTaskTypeName = "Landline Terminated from Mobile Originated with Voice Quality";
                    break;
            }

            // The summary name is copied in every case, so it follows whatever the switch left in
            // place.
            this.FriendlySummaryTaskTypeName = this.FriendlyTaskTypeName;
        }

        public override XElement GetXElement()
        {
            // Null values are skipped because an XAttribute cannot take a null value. With the
            // defaults the result is roughly <taskdescriptor type="LLMOVQ"><descriptorfield
            // name="Attempts" value="100"/>… with eight fields in all.
            return new XElement("taskdescriptor",
                new XAttribute("type", this.TaskType),
                from data in MetaData
                where data.Key != "TaskType" && data.Value != null
                select new XElement("descriptorfield", new XAttribute("name", data.Key), new XAttribute("value", data.Value)));
        }

        public override TaskDescriptor Clone()
        {
            // A shallow copy is enough for this class's own fields, because they are ints, an enum
            // and immutable strings.
            return (LandLineTaskDescriptor)this.MemberwiseClone();
        }

        public override void Parse(XElement element)
        {
            var metadata = new Dictionary<string, string>();
            // Fields that lack a name or a value attribute are skipped. A repeated name keeps its
            // last value.
            foreach (var field in element.Elements("descriptorfield"))
            {
                if (field.Attribute("name") != null && field.Attribute("value") != null)
                    metadata[field.Attribute("name").Value] = field.Attribute("value").Value;
            }

            Parse(metadata);
        }

        /// <summary>
        /// Kept out of XmlSerializer output, because it is derived from the properties.
        /// </summary>
        [XmlIgnore]
        public override Dictionary<string, string> MetaData
        {
            get
            {
                // Numbers use the invariant culture, so Parse can read them back with the same
                // culture on any machine.
                return new Dictionary<string, string>
                {
                    { "TaskType", Enum.GetName(typeof(TaskType), this.TaskType) },
                    { "Attempts", this.Attempts.ToString(CultureInfo.InvariantCulture) },
                    { "AccessTimeoutSeconds", this.AccessTimeoutSeconds.ToString(CultureInfo.InvariantCulture) },
                    { "DurationSeconds", this.DurationSeconds.ToString(CultureInfo.InvariantCulture) },
                    { "WaitDurationSeconds", this.WaitDurationSeconds.ToString(CultureInfo.InvariantCulture) },
                    { "CallInitMode", this.CallInitMode.ToString() },
                    { "NumberToDial", this.NumberToDial },
                    { "NumberDialingFrom", this.NumberDialingFrom }
                };
            }
        }

        public override void Parse(Dictionary<string, string> metadata)
        {
            string value;
            // A missing key leaves the current value unchanged. A malformed number throws
            // FormatException, and an unknown enum name throws ArgumentException.
            if (metadata.TryGetValue("TaskType", out value)) this.TaskType = (TaskType)Enum.Parse(typeof(TaskType), value);
            if (metadata.TryGetValue("Attempts", out value)) this.Attempts = int.Parse(value, CultureInfo.InvariantCulture);
            if (metadata.TryGetValue("AccessTimeoutSeconds", out value)) this.AccessTimeoutSeconds = int.Parse(value, CultureInfo.InvariantCulture);
            if (metadata.TryGetValue("DurationSeconds", out value)) this.DurationSeconds = int.Parse(value, CultureInfo.InvariantCulture);
            if (metadata.TryGetValue("WaitDurationSeconds", out value)) this.WaitDurationSeconds = int.Parse(value, CultureInfo.InvariantCulture);
            if (metadata.TryGetValue("CallInitMode", out value)) this.CallInitMode = (CallInitMode)Enum.Parse(typeof(CallInitMode), value);
            if (metadata.TryGetValue("NumberToDial", out value)) this.NumberToDial = value;
            if (metadata.TryGetValue("NumberDialingFrom", out value)) this.NumberDialingFrom = value;
        }

        public override DataCompletionResult CompleteData(TaskChannelLogger logger, List<TaskChannelLogger> allLoggers)
        {
            // The loggers are not inspected here.
            return new DataCompletionResult(CompletionState.Complete, string.Empty);
        }
    }
}
