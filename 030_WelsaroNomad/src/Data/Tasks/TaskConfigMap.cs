/*
 * Pairs a logical channel index with the task configuration that runs on that channel. Listeners
 * are notified when the configuration object is replaced. The pair is converted to and from an XML
 * element that holds the index attribute and a nested taskconfig element.
 */
using Welsaro.Components.MVVM.Classes;
using System;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;


namespace Welsaro.Nomad.Data.Tasks
{
    /// <summary>
    /// Defines the mapping between a logical interface and a task configuration that is meant to run on
    /// the given logical interface
    /// </summary>
    public class TaskConfigMap : ObservableObject
    {
        /// <summary>
        /// Called with the new configuration after each replacement of TaskConfig; it is not
        /// serialized.
        /// </summary>
        [XmlIgnore]
        public Action<TaskConfig> TaskConfigChanged;

        private uint _logicalChannelIndex;
        private TaskConfig _taskConfig;

        /// <summary>
        /// Leaves the index at 0 and TaskConfig null, so Clone, GetSummaryString and ToString need
        /// a configuration assigned first.
        /// </summary>
        public TaskConfigMap() { }

        public TaskConfigMap(uint logicalChannelIndex)
        {
            LogicalChannelIndex = logicalChannelIndex;
            TaskConfig = new TaskConfig();
        }

        public TaskConfigMap(uint logicalChannelIndex, TaskConfig taskConfig)
        {
            LogicalChannelIndex = logicalChannelIndex;
            TaskConfig = taskConfig;
        }

        public TaskConfigMap(XElement element)
        {
            ParseXElement(element);
        }

        public uint LogicalChannelIndex
        {
            get { return _logicalChannelIndex; }
            set
            {
                _logicalChannelIndex = value;
                OnPropertyChanged("LogicalChannelIndex");
            }
        }

        public TaskConfig TaskConfig
        {
            get { return _taskConfig; }
            set
            {
                // Assigning a configuration that compares equal with == notifies nobody.
                if (_taskConfig == value)
                {
                    return;
                }
                _taskConfig = value;
                OnPropertyChanged("TaskConfig");

                if (TaskConfigChanged != null)
                {
                    TaskConfigChanged(_taskConfig);
                }
            }
        }

        public TaskConfigMap Clone()
        {
            // The copy holds its own TaskConfig built by TaskConfig.Clone, so replacing the copy's
            // settings objects does not affect this map.
            return new TaskConfigMap(LogicalChannelIndex, TaskConfig.Clone());
        }

        public XElement GetXElement()
        {
            if (TaskConfig != null)
            {
                return new XElement("taskconfigmap",
                    new XAttribute("index", LogicalChannelIndex),
                    TaskConfig.GetXElement());
            }
            return new XElement("taskconfigMap", new XAttribute("index", LogicalChannelIndex));
        }

        public void ParseXElement(XElement element)
        {
            // The index attribute and the taskconfig child are both required; the TaskConfig
            // constructor parses the child, including its defaults and descriptor handling.
            LogicalChannelIndex = uint.Parse(element.Attribute("index").Value);
            TaskConfig = new TaskConfig(element.Element("taskconfig"));
        }

        public string GetSummaryString()
        {
            var sb = new StringBuilder();
            // Returns an empty string when no descriptor is set.
            if (TaskConfig.TaskDescriptor != null)
            {
                sb.AppendFormat("{0}: {1}", TaskConfig.TaskDescriptor.FriendlySummaryTaskClassName, TaskConfig.TaskDescriptor.FriendlySummaryTaskTypeName);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Indexes are zero-based but the heading is one-based, so index 0 prints as Channel 1.
            sb.AppendFormat("--- Channel {0} Configuration ---", LogicalChannelIndex + 1);
            sb.AppendLine();
            sb.AppendLine(TaskConfig.ToString());

            return sb.ToString();
        }
    }
}
