/*
 * Keeps an in-memory list of items of one kind and mirrors it to an XML file in the shared
 * application data folder. Add and Delete change the list under a lock, rewrite the whole file
 * through Save and then raise ItemsAdded or ItemsRemoved. Derived types supply the root element
 * name, item element name and file name, and implement loading, import and lookup on top of
 * GetItemXElementsFromFile. Export writes chosen items in the same root format to any path.
 */
using log4net;
using Welsaro.Components.TaskFramework.Devices;
using MethodTimer;
using Miroria.Components.Shared;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Welsaro.Nomad.Data
{
    public abstract class Repository<T> where T : IRepositoryItem
    {
        private string _status;

        protected Repository()
        {
            AllItems = new List<T>();
            LogTo = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Raises StatusChanged only when the value actually differs, so setting the same text
        /// twice fires once.
        /// </summary>
        public string Status
        {
            get { return _status; }
            protected set
            {
                if (_status == value)
                    return;
                _status = value;
                var handler = StatusChanged;
                if (handler != null) handler(this, new GenericEventArgs<string>(_status));
            }
        }

        public abstract string XDocElementName { get; }
        public abstract string ItemXElementName { get; }
        public abstract string FileName { get; }
        public event EventHandler ItemsRemoved;
        public event EventHandler<GenericEventArgs<List<T>>> ItemsAdded;
        public event EventHandler<GenericEventArgs<string>> StatusChanged;
        /// <summary>
        /// Items live here in insertion order, and Save writes them in that order as children of
        /// the XDocElementName root.
        /// </summary>
        protected List<T> AllItems { get; private set; }

        /// <summary>
        /// Guards AllItems and the file write; Add and Delete hold it while calling Save, which
        /// takes it again on the same thread without blocking because C# locks are reentrant.
        /// </summary>
        private object _syncLock = new object();

        /// <summary>
        /// Returns a new list so callers can enumerate or modify it without affecting AllItems; the
        /// items themselves are not cloned.
        /// </summary>
        public List<T> GetAllItems()
        {
            return new List<T>(AllItems);
        }

        /// <summary>
        /// The base implementation only empties the list; it does not read the file.
        /// </summary>
        public virtual void Load()
        {
            AllItems.Clear();
        }

        [Time]
        public void Save()
        {
            lock (_syncLock)
            {
                XDocument xDoc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XElement(XDocElementName,
                            from item in AllItems
                            select item.GetXElement()
                            ));

                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;

                // FileMode.Create truncates an existing file, so each save fully replaces the
                // previous contents with every item in the list.
                using (FileStream fs = new FileStream(GetFilePath(), FileMode.Create))
                using (XmlWriter xmlWriter = XmlWriter.Create(fs, xws))
                {
                    if (xmlWriter != null) xDoc.Save(xmlWriter);
                }
            }
        }

        /// <summary>
        /// Unlike Save, this writes only the given items to the caller's path and takes no lock; an
        /// empty sequence yields just the root element.
        /// </summary>
        public void Export(string filePath, IEnumerable<T> itemsToExport)
        {
            XDocument xDoc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XElement(XDocElementName,
                            from item in itemsToExport
                            select item.GetXElement()
                            ));

            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;

            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            using (XmlWriter xmlWriter = XmlWriter.Create(fs, xws))
            {
                if (xmlWriter != null) xDoc.Save(xmlWriter);
            }
        }

        /// <summary>
        /// Wraps the single item in the same root element, so the output has the same shape as a
        /// one-item Save.
        /// </summary>
        public void Export(string filePath, T itemToExport)
        {
            XDocument xDoc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XElement(XDocElementName, itemToExport.GetXElement()));

            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;

            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            using (XmlWriter xmlWriter = XmlWriter.Create(fs, xws))
            {
                if (xmlWriter != null) xDoc.Save(xmlWriter);
            }
        }

        /// <summary>
        /// The item is appended without any ID check, saved, and then reported to ItemsAdded as a
        /// one-element list; handlers run while the lock is still held.
        /// </summary>
        public virtual void Add(T item)
        {
            lock (_syncLock)
            {
                AllItems.Add(item);
                Save();

                var addedItems = new List<T>();
                addedItems.Add(item);

                if (ItemsAdded != null) ItemsAdded(this, new GenericEventArgs<List<T>>(addedItems));
            }
        }

        public virtual void Add(IEnumerable<T> items)
        {
            lock (_syncLock)
            {
                AllItems.AddRange(items);
                Save();

                var addedItems = new List<T>();
                addedItems.AddRange(items);

                if (ItemsAdded != null) ItemsAdded(this, new GenericEventArgs<List<T>>(addedItems));
            }
        }

        public void Delete(T item)
        {
            lock (_syncLock)
            {
                T itemToRemove = default(T);
                // Matches on ID rather than reference; if several items share the ID, the last
                // match in the list is the one removed.
                foreach (var original in AllItems)
                {
                    if (item.ID == original.ID)
                    {
                        itemToRemove = original;
                    }
                }

                // Remove item if it's not null
                if (itemToRemove != null)
                {
                    // Only a matched item reaches this point; when none matches, the file is not
                    // rewritten and ItemsRemoved is not raised.
                    AllItems.Remove(itemToRemove);
                    Save();

                    if (ItemsRemoved != null) ItemsRemoved(this, EventArgs.Empty);
                }
            }
        }

        public abstract void Import(string filePath);

        public abstract void Import(IEnumerable<string> filePath);

        private string GetFilePath()
        {
            // Joins the folder and file name with a backslash, e.g. folder C:\App and FileName
            // items.xml give C:\App\items.xml.
            return string.Format("{0}\\{1}", SharedCompnentInfo.Instance.AppDataFolder, FileName);
        }

        protected ILog LogTo { get; private set; }

        [Time]
        protected IEnumerable<XElement> GetItemXElementsFromFile(String filePath)
        {
            IEnumerable<XElement> retVal = new List<XElement>();

            // OpenOrCreate creates an empty file when none exists, and its zero length then skips
            // parsing and returns the empty list.
            using (var fs = new FileStream(filePath, FileMode.OpenOrCreate))
            {
                if (fs.Length > 0)
                {
                    using (XmlReader xmlRdr = new XmlTextReader(fs) { XmlResolver = null })
                    {
                        try
                        {
                            // If the root name differs, Element returns null and the call throws.
                            // That exception, like any parse error, is logged, the repository's own
                            // file is copied aside, and the caller gets an empty sequence.
                            retVal = XDocument.Load(xmlRdr).Element(XDocElementName).Elements(ItemXElementName);
                        }
                        catch (Exception ex)
                        {
                            LogTo.Warn("Get XElements failure", ex);
                            // Keep a copy of the unreadable repository file, since the next Save replaces it.
                            if (filePath == GetFilePath())
                            {
                                // The path check compares exact strings, so only a path built the
                                // same way as GetFilePath gets a .bad copy; other import paths
                                // never do.
                                try
                                {
                                    // The failed load has moved the stream position, so it is
                                    // reset to copy the file from its first byte; an existing .bad
                                    // file is overwritten.
                                    fs.Position = 0;
                                    using (var copy = new FileStream(filePath + ".bad", FileMode.Create))
                                        fs.CopyTo(copy);
                                }
                                catch (Exception copyEx)
                                {
                                    LogTo.Warn("Copy of unreadable file failed", copyEx);
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        protected IEnumerable<XElement> GetItemXElementsFromFile()
        {
            return GetItemXElementsFromFile(GetFilePath());
        }

        public abstract T GetItem(object itemID);
    }
}
