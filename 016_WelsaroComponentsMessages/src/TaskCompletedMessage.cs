/*
 * Marks the end of a named task as a TASK_COMPLETED message. Its text form is the base string plus
 * the task name, and its object form is the base list plus the name.
 */
using System.Collections.Generic;
using System.Text;
using System.Globalization;


namespace Welsaro.Components.Messages
{
    public class TaskCompletedMessage : Message
    {
        public TaskCompletedMessage(MessageHeader header, string taskName)
            : base(header, MessageTypes.TASK_COMPLETED)
        {
            this.TaskName = taskName;
        }

        public string TaskName { get; set; }

        public override string GetString(bool includeHeader)
        {
            // The name is inserted as it is, so a name containing commas adds extra
            // comma-separated fields to the output.
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader),
                this.TaskName);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.TaskName
            };
        }

        public override IMessage Clone()
        {
            return new TaskCompletedMessage(this.Header.Clone(), this.TaskName);
        }
    }
}
