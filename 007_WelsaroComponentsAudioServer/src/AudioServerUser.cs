/*
 * Represents one login on an audio server. The constructor turns the host string and credentials
 * into one URI with the username and password embedded, and the validation and listing requests
 * read their credentials back from that URI's user info. ValidateSettings must return true before
 * DownloadDirectoryList fetches anything. SetDownloadDirectory must be called before either HTTP
 * download method, since both need the HttpFileDownloader it creates. DownloadDirectoryList also
 * rebuilds the unique DNIS and ANI lists and sets DownloadWaitHandle whether or not a listing was
 * fetched.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Miroria.Components.Shared;
using System.Collections.Generic;
using Welsaro.Components.AudioServer.Classes_Internal;
using System.Threading;

namespace Welsaro.Components.AudioServer
{
    public class AudioServerUser
    {
        private string hostString;
        private readonly string username;
        private readonly string password;
        /// <summary>
        /// Null until a listing has been fetched, as are the DNIS and ANI lists.
        /// </summary>
        private List<AudioServerDirectory> directoryList;
        private List<string> dnisList;
        private List<string> aniList;
        private HttpFileDownloader httpDownloader;
        /// <summary>
        /// False until ValidateSettings returns true; it gates DownloadDirectoryList.
        /// </summary>
        private bool settingsValid;
        /// <summary>
        /// Built once in the constructor; holds scheme, host, optional port, path and the embedded
        /// credentials.
        /// </summary>
        private Uri fullUri;

        private Protocol protocol;

        private AutoResetEvent _downloadWaitHandle;

        public AutoResetEvent DownloadWaitHandle
        {
            get { return _downloadWaitHandle; }
        }

        #region properties
        public List<AudioServerDirectory> DirectoryList
        {
            get { return directoryList; }
        }

        public List<string> UniqueDNISlist
        {
            get { return dnisList; }
        }

        public List<string> UniqueANIlist
        {
            get { return aniList; }
        }

        public string Username
        {
            get { return username; }
        }

        public bool SettingsValid
        {
            get { return settingsValid; }
        }
        #endregion properties

        #region Constructors
        public AudioServerUser(string aHostString, string aUsername, string aPassword, Protocol aProtocol)
        {
            settingsValid = false;
            this.hostString = aHostString;
            username = aUsername;
            password = aPassword;
            this.protocol = aProtocol;

            this._downloadWaitHandle = new AutoResetEvent(false);

            // Host strings containing a dotted four-part numeric address followed by a colon and a
            // port take the BuildURIEx path; all others go through BuildURI.
            if (Regex.Match(this.hostString, @"\w*\b(\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,4})").Success)
                fullUri = BuildURIEx();
            else
                fullUri = BuildURI();
        }

        private Uri BuildURIEx()
        {
            try
            {
                Match baseURI = Regex.Match(hostString, @"\w*\b(\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,4})");
                if (baseURI.Success)
                {
                    UriBuilder uriBuilder = new UriBuilder();
                    string[] baseArray = baseURI.Value.Split(':');
                    // Splitting on the colon separates the address from the port, e.g. addr:8080
                    // gives host addr and port 8080; the pattern allows at most four port digits.
                    uriBuilder.Host = baseArray[0];
                    if (baseArray.Count() > 1)
                        uriBuilder.Port = int.Parse(baseArray[1]);

                    int l = this.hostString.Length;
                    int start = this.hostString.IndexOf(baseURI.Value, 0, l);
                    // Everything after the address and port becomes the path, e.g. addr:8080/rec/
                    // gives path /rec/; text before the address, such as a scheme, is dropped.
                    uriBuilder.Path = this.hostString.Substring(start + baseURI.Value.Length);                    

                    uriBuilder.UserName = username;
                    uriBuilder.Password = password;
                    // UriBuilder starts with the http scheme, which becomes https only when the
                    // host string starts with https, ignoring case.
                    if (this.hostString.ToLower().StartsWith("https"))
                        uriBuilder.Scheme = "https";
                    return uriBuilder.Uri;
                }
                else
                {
                    throw new Exception("HD server info is not correctly format");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        Uri BuildURI()
        {
            UriBuilder uriBuilder = new UriBuilder();
            bool isSecure = false;
            if (hostString.Contains("https"))
            {
                isSecure = true;
                int indexOfHttps = hostString.IndexOf("https://");
                if (indexOfHttps >= 0)
                {
                    hostString = hostString.Remove(indexOfHttps, 8);
                }
            }
            uriBuilder.Host = this.hostString;
            uriBuilder.UserName = username;
            uriBuilder.Password = password;
            if (!isSecure)
            {
                uriBuilder.Path = username + "/";
            }
            if (isSecure)
            {
                uriBuilder.Scheme = "https";
            }
            return uriBuilder.Uri;
        }

        #endregion constructors      

        #region Internal methods
        internal bool ValidateSettings()
        {
            bool validated = false;

            // User info has the form username:password as embedded by the builders; a missing or
            // empty half returns false without changing settingsValid or touching the network.
            string[] userNamePassword = fullUri.UserInfo.Split(':');
            if (userNamePassword.Length < 2 || string.IsNullOrEmpty(userNamePassword[0]) || string.IsNullOrEmpty(userNamePassword[1]))
                return false;
            try
            {
                // Failures from the HTTP check and the FTP branch alike reach the caller as
                // AudioServerException, and settingsValid keeps its old value when that happens.
                if (protocol == Protocol.HTTP)
                {
                    validated = AudioServerUtils.ValidateHttpSettings(fullUri);
                }
                if (protocol == Protocol.FTP)
                {
                    throw new AudioServerException("FTP Protocol not implemented");
                }
            }
            catch (Exception ex)
            {
                throw new AudioServerException("Could not validate server settings", ex);
            }
            settingsValid = validated;
            return validated;
        }
        #endregion internal methods

        #region Public Methods
        public void SetDownloadDirectory(string localDirectory)
        {
            if (protocol == Protocol.HTTP)
            {
                // Each call replaces the downloader with one that writes to the new folder, which
                // it creates if missing; for FTP nothing is created.
                httpDownloader = new HttpFileDownloader(fullUri, localDirectory, Username, password);
                httpDownloader.DownloadProgressChanged += new EventHandler<DownloadProgressEventArgs>(OnDownloadProgressChanged);
            }
        }

        

        private bool FileExists(string urlFile)
        {
            bool exists = false;
            System.Net.HttpWebResponse response = null;
            try
            {
                // A HEAD request fetches only headers, so the file is checked without downloading
                // its audio; any failure, such as a 404 or a network error, counts as missing.
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(urlFile);
                request.Method = "HEAD";
                request.Credentials = new System.Net.NetworkCredential(this.username, this.password);
                response = (System.Net.HttpWebResponse)request.GetResponse();
                exists = true;
            }
            catch (Exception ex)
            {
                exists = false;
            }
            finally
            {
                if (response != null)
                {
                    // Closing the response releases the connection even though only the success of
                    // the request mattered.
                    response.Close();
                }
            }

            return exists;
        }

        public void DownloadFileAsync(AudioServerFileSpec fileSpec)
        {
            if (protocol == Protocol.HTTP)
            {
                if (httpDownloader == null)
                {
                    throw new AudioServerException("Local download directory not specified.Call SetDownloadDirectory() before attempting to download a file.");
                }
                // Returns at once; the download continues on a worker thread and reports its
                // result through the downloader's completion event.
                httpDownloader.StartAsync(fileSpec, null);
            }

            if (protocol == Protocol.FTP)
            {
                throw new AudioServerException("FTP Protocol not implemented");
            }
        }

        public string DownloadFileSync(AudioServerFileSpec fileSpec)
        {
            // The HEAD check comes before the protocol checks, so a missing file returns an empty
            // string even when no download folder was set.
            if (!FileExists(fileSpec.URLFilename))
                return string.Empty;

            if (protocol == Protocol.HTTP)
            {
                if (httpDownloader == null)
                {
                    throw new AudioServerException("Local download directory not specified.Call SetDownloadDirectory() before attempting to download a file.");
                }
                // Returns the path of the converted _pcm.wav copy, not of the raw downloaded file.
                return httpDownloader.StartSync(fileSpec);
            }

            if (protocol == Protocol.FTP)
            {
                throw new AudioServerException("FTP Protocol not implemented");
            }

            return string.Empty;
        }

        public List<AudioServerDirectory> DownloadDirectoryList()
        {
            // Without a prior successful validation nothing is fetched, and the previous list,
            // null if none was ever fetched, is returned.
            if (settingsValid)
                GetUserDirectoryListing();
            // Set in both cases so a thread waiting on the handle is released.
            this._downloadWaitHandle.Set();
            return directoryList;
        }

        #endregion Public methods

        #region Private methods
        private void GetUserDirectoryListing()
        {
            directoryList = new List<AudioServerDirectory>();
            dnisList = new List<string>();
            aniList = new List<string>();

            // Replaces the empty list created just above with the folders parsed from the user's
            // root page.
            directoryList = AudioServerUtils.GetPageDirectories(fullUri);

            // Records each DNIS and ANI once, in the order they first appear in the listing.
            foreach (AudioServerDirectory spec in directoryList)
            {
                if (!dnisList.Contains(spec.DNIS))
                {
                    dnisList.Add(spec.DNIS);
                }

                if (!aniList.Contains(spec.ANI))
                {
                    aniList.Add(spec.ANI);
                }
            }
        }
        #endregion private methods

        #region Object methods       
        public override string ToString()
        {
            return username;
        }
        #endregion Object methods

        #region event handlers
        void OnDownloadProgressChanged(object sender, DownloadProgressEventArgs e)
        {
            //nothing yet. this just provides a space to hook this class to other solutions
        }
        #endregion event handlers
    }
}
