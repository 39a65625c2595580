/*
 * Keeps task configurations in a repository backed by TaskRepository.xml, keyed by their Name.
 * Loading reads every taskconfig element and skips the ones that fail to parse. Adding and
 * importing replace any stored configuration with the same non-empty name, so later imports
 * override earlier ones.
 */
using log4net;
using MethodTimer;
using Welsaro.Components.MVVM.Classes;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Xml.XPath;

namespace Welsaro.Nomad.Data.Tasks
{
    public class TaskConfigRepository : Repository<TaskConfig>
    {
        public static readonly ILog LogTo = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string XDocElementName { get { return "taskconfigs"; } }

        public override string ItemXElementName { get { return "taskconfig"; } }

        public override string FileName { get { return "TaskRepository.xml"; } }

        [Time]
        public override void Load()
        {
            // Base loading runs before this file's items are appended to AllItems.
            base.Load();
            var items = GetItemXElementsFromFile();
            if (items == null)
            {
                return;
            }

            foreach (var t in items)
            {
                // A configuration that throws while parsing is logged and skipped, so one bad
                // entry does not stop the rest from loading.
                try
                {
                    AllItems.Add(new TaskConfig(t));
                }
                catch (Exception e)
                {
                    LogTo.Warn("Failed to load task config. {0}", e);
                }
            }
        }

        public override void Add(TaskConfig task)
        {
            // Replaces by name: an existing configuration with the same name is deleted first.
            // Empty names never match in GetItem, so configurations without a name are all kept
            // side by side.
            TaskConfig existingItem = GetItem(task.Name);
            if (existingItem != null)
            {
                Delete(existingItem);
            }
            base.Add(task);
        }

        public override void Import(string filePath)
        {
            var items = GetItemXElementsFromFile(filePath);
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                // Unlike Load, a configuration that fails to parse throws out of Import, and items
                // already imported from the same file stay in the repository.
                TaskConfig task = new TaskConfig(item);

                TaskConfig existingItem = GetItem(task.Name);
                if (existingItem != null)
                {
                    Delete(existingItem);
                }
                Add(task);
            }
        }

        /// <summary>
        ///  Find task by name.
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public override TaskConfig GetItem(object itemID)
        {
            // A non-string id becomes null and matches nothing. Empty names are skipped, so an
            // empty id also matches nothing.
            string taskName = itemID as string;
            foreach (TaskConfig task in AllItems)
            {
                if (!string.IsNullOrEmpty(task.Name) && task.Name == taskName)
                {
                    return task;
                }
            }
            return null;
        }

        public override void Import(IEnumerable<string> filePath)
        {
            if (filePath == null)
            {
                return;
            }

            // Paths are imported in order, so a name in a later file replaces the same name from
            // an earlier one.
            foreach (var path in filePath)
            {
                Import(path);
            }
        }
    }
}
