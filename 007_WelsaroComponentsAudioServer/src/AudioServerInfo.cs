/*
 * Holds the credentials, URL, alias and display name for one audio server, and IsValid requires
 * username, password and URL to be non-empty. Turning HD on subscribes SaveToCustomAudioServers to
 * ChangesCommitted. A later CommitChanges call then writes the URL into the first Url element of
 * the XML file, and the URL's first slash-separated segment into the first CDRAlias element.
 */
using System;
using System.Xml.Linq;
using System.Linq;

namespace Welsaro.Components.AudioServer
{
    public class AudioServerInfo
    {
        bool hd;
        /// <summary>
        /// Relative path, so both load and save resolve it against the process's current directory.
        /// </summary>
        const string docFile = "CustomAudioServers.xml";

        public AudioServerInfo() { }

        public AudioServerInfo(string username, string password, string url)
            : this(username, password, url, null, null) { }

        public AudioServerInfo(string username, string password, string url, string alias, string displayName)
        {
            Username = username;
            Password = password;
            URL = url;
            Alias = alias;
            DisplayName = displayName;
        }

        /// <summary>
        /// Namespace applied to the element names searched in the XML file; names without it would
        /// not match.
        /// </summary>
        XNamespace ns = (XNamespace)"http://tempuri.org/ServerSchema.xsd";
        public string Username { get; set; }
        public string Password { get; set; }
        public string URL { get; set; }
        public string Alias { get; set; }

        public bool IsValid
        {
            get { return !(string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(URL)); }
        }
        public string DisplayName { get; set; }

        public event EventHandler ChangesCommitted;

        public bool HD
        {
            get
            {
                return hd;
            }
            set
            {
                if (hd != value)
                {
                    hd = value;
                    if (hd)
                    {
                        // Removing before adding keeps a single subscription when HD is switched
                        // off and on again, because switching it off leaves the handler attached.
                        ChangesCommitted -= new EventHandler(SaveToCustomAudioServers);
                        ChangesCommitted += new EventHandler(SaveToCustomAudioServers);
                    }
                }
            }
        }

        public void CommitChanges()
        {
            // Copies the delegate before the null check so an unsubscribe on another thread cannot
            // null it between the check and the call.
            EventHandler eh = ChangesCommitted;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        void SaveToCustomAudioServers(object sender, EventArgs e)
        {
            var elementUrlCustom = "Url";
            var elementAliasCustom = "CDRAlias";
            
            try
            {
                var csArray = URL.Split('/');
                XDocument xDoc = XDocument.Load(docFile);
                // Only the first matching element is updated; if none exists nothing is added, and
                // the file is saved either way.
                var elementUrl = xDoc.Descendants(ns + elementUrlCustom).FirstOrDefault();
                if (elementUrl != null)
                {
                    elementUrl.Value = URL;
                }
                var elementAlias = xDoc.Descendants(ns + elementAliasCustom).FirstOrDefault();
                if (elementAlias != null)
                {
                    elementAlias.Value = csArray[0];
                }
                xDoc.Save(docFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
