using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Nomad.Data.LoggingSessions.Model
{
    /// <summary>
    /// The logging sessions the program knows, kept as their IDs and file paths; a session saved
    /// again under the same path replaces its entry.
    /// </summary>
    public class LoggingSessionRepository : Repository<LoggingSessionFile>
    {
        public const string ITEM_ELEMENT_NAME = "loggingsession";

        public override string XDocElementName { get { return "loggingsessions"; } }

        public override string ItemXElementName { get { return ITEM_ELEMENT_NAME; } }

        public override string FileName { get { return "LoggingSessionRepository.xml"; } }

        public override void Load()
        {
            base.Load();
            foreach (var item in GetItemXElementsFromFile())
            {
                // A session whose file can't be read is logged and skipped so the rest still load.
                try
                {
                    var session = LoggingSessionFile.Parse(item.Attribute("path").Value);
                    session.ID = new Guid(item.Attribute("id").Value);
                    AllItems.Add(session);
                }
                catch (Exception e)
                {
                    LogTo.Warn("Failed to load logging session.", e);
                }
            }
        }

        public override void Add(LoggingSessionFile session)
        {
            var existingItem = AllItems.FirstOrDefault(s => s.FilePath == session.FilePath);
            if (existingItem != null)
            {
                Delete(existingItem);
            }
            base.Add(session);
        }

        public override void Import(string filePath)
        {
            Add(LoggingSessionFile.Parse(filePath));
        }

        public override void Import(IEnumerable<string> filePath)
        {
            foreach (var path in filePath)
            {
                Import(path);
            }
        }

        public override LoggingSessionFile GetItem(object itemID)
        {
            return AllItems.FirstOrDefault(s => s.ID.Equals(itemID));
        }
    }
}
