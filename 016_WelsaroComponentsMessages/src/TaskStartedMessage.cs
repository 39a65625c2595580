/*
 * Marks the start of a named task as a TASK_STARTED message carrying only the task name. The name
 * is appended to the base text and object list, and copied by Clone.
 */
using System.Collections.Generic;
using System.Text;
using System.Globalization;


namespace Welsaro.Components.Messages
{
    public class TaskStartedMessage : Message
    {
        public TaskStartedMessage(MessageHeader header, string taskName)
            : base(header, MessageTypes.TASK_STARTED)
        {
            this.TaskName = taskName;
        }

        public string TaskName { get; set; }

        public override string GetString(bool includeHeader)
        {
            // No escaping is done, so a null name gives an empty field and commas in the name pass
            // straight through.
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
            return new TaskStartedMessage(this.Header.Clone(), this.TaskName);
        }
    }
}
