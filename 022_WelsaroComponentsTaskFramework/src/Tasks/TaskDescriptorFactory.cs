using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Builds task descriptors by task type. The descriptors live in the task parts, which
    /// reference this one, so they are found at run time: tasks.config registers each descriptor
    /// type under the name of its TaskType in the Unity section "tasks", read by ComponentProvider.
    /// </summary>
    public static class TaskDescriptorFactory
    {
        /// <summary>
        /// A new descriptor with its defaults for the given type. An unregistered type gives a
        /// NullReferenceException, since ComponentProvider logs the failure and returns null.
        /// </summary>
        public static TaskDescriptor CreateTaskDescriptor(TaskType taskType)
        {
            var descriptor = (TaskDescriptor)ComponentProvider.UniqueInstance.GetComponent<TaskDescriptor>(taskType.ToString());
            descriptor.TaskType = taskType;
            return descriptor;
        }

        /// <summary>
        /// Reads a "taskdescriptor" element; its "type" attribute names the TaskType.
        /// </summary>
        public static TaskDescriptor CreateTaskDescriptor(XElement element)
        {
            var taskType = (TaskType)Enum.Parse(typeof(TaskType), element.Attribute("type").Value);
            return CreateTaskDescriptor(GetNewTaskType(taskType), element, (descriptor, definition) => descriptor.Parse(definition));
        }

        /// <summary>
        /// Reads log file metadata. Keys are matched without regard to case, because the logging
        /// part reads them back lower-cased ("tasktype").
        /// </summary>
        public static TaskDescriptor CreateTaskDescriptor(Dictionary<string, string> metadata)
        {
            var definitions = new Dictionary<string, string>(metadata, StringComparer.OrdinalIgnoreCase);
            var taskType = (TaskType)Enum.Parse(typeof(TaskType), definitions["TaskType"]);
            return CreateTaskDescriptor(GetNewTaskType(taskType), definitions, (descriptor, definition) => descriptor.Parse(definition));
        }

        /// <summary>
        /// Call control types of older files are now call performance tasks with voice quality;
        /// every other type stays as it is.
        /// </summary>
        public static TaskType GetNewTaskType(TaskType taskType)
        {
            switch (taskType)
            {
                case TaskType.CC_MO:
                    return TaskType.CPMOVQ;
                case TaskType.CC_MT:
                    return TaskType.CPMTVQ;
                case TaskType.CC_M2MO:
                    return TaskType.CPMO2MTVQ;
                case TaskType.CC_M2MT:
                    return TaskType.CPMT2MOVQ;
                default:
                    return taskType;
            }
        }

        /// <summary>
        /// A descriptor with a constructor of its own for the definition (XElement or metadata) is
        /// built through it; any other is parsed after default construction.
        /// </summary>
        private static TaskDescriptor CreateTaskDescriptor<T>(TaskType taskType, T definition, Action<TaskDescriptor, T> parse)
        {
            var descriptor = CreateTaskDescriptor(taskType);
            var constructor = descriptor.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(T) }, null);
            if (constructor == null)
            {
                parse(descriptor, definition);
                return descriptor;
            }

            descriptor = (TaskDescriptor)constructor.Invoke(new object[] { definition });
            descriptor.TaskType = taskType;
            return descriptor;
        }
    }
}
