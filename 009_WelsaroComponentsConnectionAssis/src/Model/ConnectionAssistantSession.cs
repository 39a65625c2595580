/*
 * Holds an audio server connection for one user and downloads that user's directory list on a
 * queued work item, keeping only entries whose day and month match today. Each kept entry's DNIS
 * is expanded into a full phone number by searching a page fetched with a form POST. The results
 * are stored in Directories, and the first result becomes SelectedDirectory. CreateAudioServer or
 * UpdateAudioServer must run first, because every download goes through the user object they
 * create. A ManualResetEvent makes RefreshDirectoryList drop new requests while a refresh is still
 * running.
 */
using Welsaro.Components.AudioServer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using Welsaro.Components.MVVM;
using Miroria.Components.Shared;

namespace Welsaro.Components.ConnectionAssistant.Model
{
    public class ConnectionAssistantSession : ViewModelBase
    {
        private AudioServerMgr _audioServer;
        private string _password;
        private bool _phoneListRetrieved;
        /// <summary>
        /// Holds the body of the last successful POST to _plumURL, and is only read while
        /// _phoneListRetrieved is true.
        /// </summary>
        private string _plumPhoneNumbers;
        private string _credentialPostData = "HOSTING_LOGIN=YOUR_LOGIN&HOSTING_PASSWORD=YOUR_PASSWORD";
        private string _plumURL = "http://hosting.plumgroup.com/index.php";
        private DirectoryListing _selectedDirectory;
        private AudioServerUser _user;
        private string _username;
        /// <summary>
        /// Starts signaled so the first RefreshDirectoryList can proceed; it is reset while a
        /// refresh runs and set again when that refresh finishes.
        /// </summary>
        private ManualResetEvent reset = new ManualResetEvent(true);
        #region Properties
        public string Status { get; internal set; }
        public Boolean IsValid { get; internal set; }
        public IList<DirectoryListing> Directories { get; private set; }

        public DirectoryListing SelectedDirectory
        {
            get
            {
                return _selectedDirectory;
            }
            set
            {
                // Every assignment raises SelectedDirectoryChanged, even null or the same value,
                // so DownloadDirectories raises it once when it clears the selection and again
                // when it picks the first entry.
                _selectedDirectory = value;
                if (SelectedDirectoryChanged != null)
                    SelectedDirectoryChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        public event EventHandler SelectedDirectoryChanged;
        public event EventHandler DirectoriesUpdated;

        public void CreateAudioServer(string hostString, string username, string password)
        {
            // Stays false if the manager constructor or AddUser throws, because IsValid is set to
            // true only after both have succeeded.
            IsValid = false;
            _username = username;
            _password = password;
            _audioServer = new AudioServerMgr(hostString, Protocol.HTTP, 21, false, string.Empty);

            _user = _audioServer.AddUser(username, password, Protocol.HTTP);
            IsValid = true;
        }

        /// <summary>
        /// Replaces the manager and user in the same way as CreateAudioServer, but leaves IsValid
        /// as it was.
        /// </summary>
        public void UpdateAudioServer(String hostString, String username, String password)
        {
            _username = username;
            _password = password;

            _audioServer = new AudioServerMgr(hostString, Protocol.HTTP, 21, false, string.Empty);
            _user = _audioServer.AddUser(username, password, Protocol.HTTP);
        }


        public void RefreshDirectoryList()
        {
            // Waits up to 100 ms for a previous refresh to finish; if that refresh is still
            // running, this request is dropped rather than queued.
            if (reset.WaitOne(100))
            {
                reset.Reset();
                ThreadPools.QueueUserWorkItem(RefreshDirectoriesThread);
            }
            else
                Console.WriteLine("Ignoring Request until previous request completes");
        }

        private void RefreshDirectoriesThread(Object data)
        {
            // The returned error text is not used here; after a failure, Directories is empty when
            // DirectoriesUpdated fires.
            String result = DownloadDirectories();
            if (DirectoriesUpdated != null)
                DirectoriesUpdated(this, EventArgs.Empty);
            // Set only after the DirectoriesUpdated handlers return, so no new refresh can start
            // while they are running.
            reset.Set();
        }

        /// <summary>
        /// Returns an empty string on success and a multi-line message on any failure, including
        /// the null _user seen when no server was created first.
        /// </summary>
        public String DownloadDirectories()
        {
            StringBuilder result = new StringBuilder();
            Directories = new List<DirectoryListing>();
            SelectedDirectory = null;

            try
            {
                List<AudioServerDirectory> directories = _user.DownloadDirectoryList();
                // Only day and month are compared, each as a two-digit string: on 5 March, an
                // entry is kept when its Day is "05" and its Month is "03".
                DateTime today = SharedCompnentInfo.Instance.NomadDateTimeUtc;

                if (directories == null)
                    throw new Exception("Failed to download user directories.");

                // Fetched once per download, before the loop, so every GetPhoneNumber call below
                // searches the same page.
                GetPhoneList();

                foreach (var directory in directories)
                {
                    
                    if (directory.Day == today.Day.ToString("00"))
                    {
                        if (directory.Month == today.Month.ToString("00"))
                        {
                            Directories.Add(new DirectoryListing(GetPhoneNumber(directory.DNIS), directory.ANI));
                        }
                    }
                }

                if (Directories.Count > 0)
                {
                    SelectedDirectory = Directories[0];
                }
            }
            catch (Exception)
            {
                // A failure part-way through the loop may already have added entries, so the list
                // is replaced to leave it empty.
                Directories = new List<DirectoryListing>();
                SelectedDirectory = null;
                result.AppendLine("Unable to download number listing from audio server.");
                result.AppendLine("Please ensure you have an active internet connection.");
                result.AppendLine("If the problem persists please contact Contoso Labs");
                result.AppendLine("Customer Support.");
            }
            return result.ToString();
        }

        private String GetPhoneNumber(string DNIS)
        {
            // Without a fetched page, the DNIS is returned unchanged.
            if (!_phoneListRetrieved)
                return DNIS;

            if(String.IsNullOrEmpty(_plumPhoneNumbers))
                return DNIS;

            // Matches three digits, an optional hyphen, three more digits and a hyphen, followed
            // by the DNIS; match3 allows four leading digits instead.
            string match2 = @"^?[0-9]{3}-?[0-9]{3}-" + DNIS;
            string match3 = @"^?[0-9]{4}-?[0-9]{3}-" + DNIS;

            var matches = Regex.Matches(_plumPhoneNumbers, match2);

            // Only a single match is accepted. With DNIS 1234 and a page holding 555-123-1234
            // once, the result is 5551231234. Zero matches, or several, fall through to the
            // four-digit pattern and then to the plain DNIS.
            if (matches.Count == 1)
            {                          
                return matches[0].Value.Replace("-", "");
            }

            matches = Regex.Matches(_plumPhoneNumbers, match3);
            if (matches.Count == 1)
            {                           
                return matches[0].Value.Replace("-", "");
            }

            return DNIS;
        }

        private void GetPhoneList()
        {
            try
            {

                // Posts the login form fields and keeps the whole response body; any failure
                // during the request or the read only clears _phoneListRetrieved.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_plumURL);
                request.Credentials = CredentialCache.DefaultCredentials;
                request.ContentType = "application/x-www-form-urlencoded";

                CookieContainer cookies = new CookieContainer();
                request.CookieContainer = cookies;

                request.Method = "POST";

                String postData = String.Format(_credentialPostData);

                ASCIIEncoding ascii = new ASCIIEncoding();
                StringBuilder html = new StringBuilder();

                // ContentLength must equal the number of bytes written, so it is taken from the
                // same ASCII encoding of postData.
                request.ContentLength = ascii.GetBytes(postData).Length;
                using (Stream requestStream = request.GetRequestStream())
                    requestStream.Write(ascii.GetBytes(postData), 0, ascii.GetBytes(postData).Length);

                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    html.Append(reader.ReadToEnd());
                _plumPhoneNumbers = html.ToString();

                _phoneListRetrieved = true;
            }
            catch(Exception)
            {
                _phoneListRetrieved = false;
            }

        }
    }
}
