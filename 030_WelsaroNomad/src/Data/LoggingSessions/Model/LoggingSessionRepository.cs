using System.Collections.Generic;

namespace Welsaro.Nomad.Data.LoggingSessions.Model
{
    /// <summary>
    /// The logging sessions the program knows, one entry per session file path; a session saved
    /// again under the same path replaces its entry.
    /// </summary>
    public class LoggingSessionRepository
    {
        private readonly List<LoggingSessionFile> _items = new List<LoggingSessionFile>();
        private readonly object _syncLock = new object();

        public List<LoggingSessionFile> GetAllItems()
        {
            lock (_syncLock)
            {
                return new List<LoggingSessionFile>(_items);
            }
        }

        public void Add(LoggingSessionFile item)
        {
            lock (_syncLock)
            {
                _items.RemoveAll(s => s.FilePath == item.FilePath);
                _items.Add(item);
            }
        }

        public void Delete(LoggingSessionFile item)
        {
            lock (_syncLock)
            {
                _items.RemoveAll(s => s.FilePath == item.FilePath);
            }
        }
    }
}
