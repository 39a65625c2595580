/*
 * Downloads audio files from the user's server root into a local folder through one shared
 * WebClient. StartAsync queues a worker that starts the client's own asynchronous download, and
 * progress and completion come back through internal events while a counter tracks downloads in
 * flight. StartSync downloads the file, reads its samples and sample rate, writes a second 16-bit
 * copy with a _pcm suffix and returns that copy's path. Both paths build the remote URI as root,
 * folder name and file name, and replace any asterisk in the local name with a tilde.
 */
using System;
using System.Net;
using System.IO;
using System.ComponentModel;
using Welsaro.Components.WaveData;
using Welsaro.Components.AudioServer.Classes_Internal;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Welsaro.Components.AudioServer
{
    class HttpFileDownloader : IDisposable
    {
        private const int MAX_ACTIVE_DOWNLOADS = 3;

        private readonly string localDir;
        private readonly Uri uriPath;
        /// <summary>
        /// Increases when a download is queued and decreases in the completion handler, including
        /// for downloads that failed to start.
        /// </summary>
        private int _activeDownloads;

        private WebClient webClient;

        internal event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;
        internal event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        #region constructor
        internal HttpFileDownloader(Uri aUriPath, string aDownloadDir, string username, string password)
        {
            uriPath = aUriPath;
            localDir = aDownloadDir;
            // Creates the local folder up front so later downloads can write straight into it.
            if (!Directory.Exists(localDir))
                Directory.CreateDirectory(localDir);

            webClient = new WebClient();
            // Credentials are set once on the shared client and reused by every request it makes.
            webClient.Credentials = new NetworkCredential(username, password);

            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
        }
        #endregion constructor

        #region internal Methods

        internal void StartAsync(AudioServerFileSpec aFileSpec, Action<string> fileDownloadCompletedCallback)
        {
            // Hands the spec to QueueUserWorkItem to run DownloadAsync, then counts the download
            // as active.
            ThreadPools.QueueUserWorkItem(new Action<object>(DownloadAsync), aFileSpec);            
            _activeDownloads++;
        }

        internal string StartSync(AudioServerFileSpec aFileSpec)
        {
            return DownloadSync(aFileSpec);
        }

        void DownloadAsync(object data)
        {
            // Data that is not a file spec is ignored without raising the completion event.
            if (data is AudioServerFileSpec)
            {
                var fileSpec = data as AudioServerFileSpec;
                var fullUriPath = BuildFullDownloadUri(fileSpec);
                // Asterisks, which HD DNIS values may contain, become tildes, since Windows does
                // not allow an asterisk in a file name.
                var localFilename = localDir + "\\" + fileSpec.Filename.Replace("*", "~");
                try
                {
                    // Starts the client's own asynchronous transfer and returns; the outcome
                    // arrives in webClient_DownloadFileCompleted.
                    webClient.DownloadFileAsync(fullUriPath, localFilename);
                }
                catch (Exception ex)
                {
                    // A failure to start goes through the same completion handler, so the active
                    // count and DownloadCompleted treat it like any other failed download.
                    webClient_DownloadFileCompleted(this, new AsyncCompletedEventArgs(ex, false, null));
                }
            }
            
        }

        string DownloadSync(AudioServerFileSpec aFileSpec)
        {
            Uri fullUriPath = BuildFullDownloadUri(aFileSpec);
            var localFilename = localDir + "\\" + aFileSpec.Filename.Replace("*", "~");
            // The converted copy uses the same base name with a _pcm suffix, e.g. x.wav gives
            // x_pcm.wav in the same folder as the raw download.
            var localFilenameSampleRateResampled = localDir + "\\" + Path.GetFileNameWithoutExtension(aFileSpec.Filename.Replace("*", "~")) + "_pcm.wav";

            try
            {              
                webClient.DownloadFile(fullUriPath, localFilename);     //Downloaded    
                // The samples come from the converter and the sample rate from WaveFileReader; the
                // writer then combines the two at 16 bits per sample.
                short[] samples = AudioServerFileConverter.FileToShortArray(localFilename);
                //Fetched actual sampleRate from the downloaded file
                WaveFileReader reader = new WaveFileReader();
                WaveSampleRate sampleRate = default(WaveSampleRate);
                reader.Open(localFilename, out sampleRate);
                reader.Close();
                //File write - saved file in correct sampleRate & correct number of samples
                WaveFileWriter writer = new WaveFileWriter();
                writer.Create(localFilenameSampleRateResampled, sampleRate, 16);
                writer.WriteSamples(samples);
                writer.Close();

            }
            catch (Exception ex)
            {
                // Any failure in the download or the conversion is wrapped together with the
                // remote path, so the caller can see which request failed.
                throw new AudioServerException("Download failed for following request: " + fullUriPath.AbsolutePath, ex);
            } 
            return localFilenameSampleRateResampled;
        }

        Uri BuildFullDownloadUri(AudioServerFileSpec fileSpec)
        {

            // fileSpec.Directory becomes its dnis-ani-MMDD name through ToString, so a root of
            // .../u/ gives .../u/1234-99-MMDD/1234-99-MMDDYY-142530.wav; without a trailing slash
            // on the root, Uri resolution replaces its last segment.
            return new Uri(uriPath, fileSpec.Directory + "/" + fileSpec.Filename);
        }

        #endregion internal Methods

        #region private methods
        void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Repackages the client's byte counts and percentage into the component's own event
            // arguments.
            DownloadProgressEventArgs args = new DownloadProgressEventArgs(e.BytesReceived, e.ProgressPercentage, e.TotalBytesToReceive);
            EventHandler<DownloadProgressEventArgs> progressChanged = DownloadProgressChanged;
            if (progressChanged != null)
            {
                progressChanged(this, args);
            }
        }

        void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Runs both for real completions and for start failures passed in from DownloadAsync.
            _activeDownloads--;
            DownloadCompletedEventArgs args = new DownloadCompletedEventArgs(e.Cancelled, e.Error);
            EventHandler<DownloadCompletedEventArgs> downloadCompleted = DownloadCompleted;
            if (downloadCompleted != null)
            {
                downloadCompleted(this, args);
            }

        }
        #endregion private methods

        #region IDisposable methods
        public void Dispose()
        {
            try
            {
                // Errors while disposing are ignored, and the field is cleared either way.
                webClient.Dispose();
            }
            catch
            {
                //do nothing
            }
            finally
            {
                webClient = null;
            }
        }
        #endregion IDisposable methods
    }
}
