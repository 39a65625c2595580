/*
 * Wraps an audio server client to fetch uplink recordings for a call. The constructor stores the
 * connection info and at once tries to build the server manager and user over HTTP. If that fails,
 * both stay null, and DownloadUplinkFile returns an empty string until CreateAudioServer succeeds.
 * A download normalises the DNIS for the server's alias or HD mode. Under a lock, it then lists
 * the user's directories, keeps those whose ANI and DNIS match by substring and whose month and
 * day match the timestamp, and tries each in turn until one download returns a filename.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Welsaro.Components.AudioServer;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class AudioServerManager
    {
        /// <summary>
        /// These fields are volatile because CreateAudioServer is public and can replace the
        /// manager and user while downloads read them.
        /// </summary>
        private volatile AudioServerInfo _audioServerInfo;
        private volatile AudioServerMgr _audioServerMgr;
        private volatile AudioServerUser _audioServerUser;
        private object _downloadLock = new object();

        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(AudioServerManager).Name));

        /// <summary>
        /// Create an instance of AudioServerManager
        /// </summary>
        public AudioServerManager(AudioServerInfo audioServerInfo)
        {
            this._audioServerInfo = audioServerInfo;
            CreateAudioServer();
        }

        /// <summary>
        /// Create the internal audio server objects
        /// </summary>
        public void CreateAudioServer()
        {
            // With no info or no URL, the method returns without touching any existing manager or
            // user.
            if (this._audioServerInfo == null) { return; }
            if (string.IsNullOrEmpty(this._audioServerInfo.URL)) { return; }

            try
            {
                _audioServerMgr = new AudioServerMgr(this._audioServerInfo.URL, AudioServer.Protocol.HTTP);                    
                _audioServerUser = _audioServerMgr.AddUser(this._audioServerInfo.Username, _audioServerInfo.Password, AudioServer.Protocol.HTTP);
            }
            catch (Exception ex)
            {
                // Both objects are cleared on failure, so a manager is never kept without its
                // user.
                LogTo.Error("Create Audio Server", ex);
                _audioServerMgr = null;
                _audioServerUser = null;
            }
        }

        /// <summary>
        /// Downloads an audio server file based on audio server mappings 
        /// </summary>
        /// <returns>The name of the file that was downloaded</returns>
        public string DownloadUplinkFile( DirectoryInfo downloadDirectory, string dnis, string ani, DateTime timeStampUTC ,uint logicalchannelindex =0,bool ishdserver = false)
        {
            // The untrimmed DNIS is kept here because the per-call HD-server path below restores
            // it after the alias trimming.
            string hdserverdnis = dnis;

            // No client, no internet connection, or an existing bypass file at the path held in
            // shared info all return an empty string before any server call.
            if (this._audioServerMgr == null || this._audioServerUser == null || !InternetConnection.IsConnectedToInternet() || (File.Exists(SharedCompnentInfo.Instance.ByPassAudioServerValidation)))
            {
                return string.Empty;
            }
            // US trims the DNIS to its last 4 characters, so "123456789" becomes "6789". UK needs
            // more than 9 characters and keeps the last 10, so a 12-character value loses its
            // first 2 and a 10-character value is unchanged.
            if (this._audioServerInfo.Alias == "US" && dnis.Length > 4)
            {
                dnis = dnis.Substring(dnis.Length -4, 4); }
            if (this._audioServerInfo.Alias == "UK" && dnis.Length > 9)
            { dnis = dnis.Substring(dnis.Length - 10, 10); }
            // In HD mode the alias trimming is overridden. A per-call HD request restores the
            // original DNIS. The global HD flag alone replaces it with the configured DNIS for
            // this logical channel index, and keeps the trimmed value if no entry matches.
            if (SharedCompnentInfo.Instance.IsHDServer || ishdserver)
            {
                if (!ishdserver)
                {
                    var _dnisvalue = SharedCompnentInfo.Instance.ChannelDNIS.FirstOrDefault(x => x.ChannelIndex == logicalchannelindex);
                        if (_dnisvalue != null)
                        {
                             dnis = _dnisvalue.DNIS;
                    }
                }
                else
                {
                    dnis = hdserverdnis;
                }
            }

            // The download directory is set on the one shared user object before listing and
            // downloading, so concurrent calls are serialised to keep one call's directory from
            // being used by another.
            lock (this._downloadLock)
            {
                List<AudioServerDirectory> audioServerDirectoryList = new List<AudioServerDirectory>();

                _audioServerUser.SetDownloadDirectory(downloadDirectory.FullName);
                List<AudioServerDirectory> audioServerDirectoryListing = _audioServerUser.DownloadDirectoryList();

                if (audioServerDirectoryListing == null)
                {
                    LogTo.Warn("Failed to download user directory listing");
                    return string.Empty;
                }                

                //-------Server paths
                foreach (AudioServerDirectory afd in audioServerDirectoryListing)
                {
                    // Directory entries without an ANI are skipped.
                    if (!string.IsNullOrEmpty(afd.ANI))
                    {
                        // The shorter string must appear inside the longer one, in either
                        // direction. An ANI of "123456" matches a directory ANI of "3456", and
                        // strings of equal length match only when they are equal.
                        bool isAni = (ani.Length > afd.ANI.Length) ? ani.Contains(afd.ANI) : afd.ANI.Contains(ani);
                        bool isDnis = (afd.DNIS.Length > dnis.Length) ? afd.DNIS.Contains(dnis) : dnis.Contains(afd.DNIS);

                        if (isDnis && isAni)
                        {
                            // Only month and day are compared, as two-digit strings such as "03",
                            // so a directory from the same month and day of another year also
                            // matches.
                            if ((afd.Month == timeStampUTC.Month.ToString("00")) && (afd.Day == timeStampUTC.Day.ToString("00")))
                            {
                                audioServerDirectoryList.Add(afd);
                            }
                        }
                    }
                }

                if (audioServerDirectoryList.Count == 0)
                {
                    LogTo.Warn("Failed to find matching audio server directory");
                    return string.Empty;
                }

                var downloadFilename = string.Empty;

                try
                {
                    // Matching directories are tried in listing order, and the first one that
                    // yields a non-empty filename wins.
                    foreach (var ftpAudioServerListing in audioServerDirectoryList)
                    {
                        AudioServerFileSpec fileSpec = new AudioServerFileSpec(ftpAudioServerListing, timeStampUTC);

                        var sbMessage = new StringBuilder();
                        sbMessage.AppendFormat("Requesting File: {0}, {1}, {2}", fileSpec.Directory.FolderUri.ToString(), fileSpec.Directory.ToString(), fileSpec.Filename);
                        LogTo.InfoFormat(sbMessage.ToString());

                        downloadFilename = this._audioServerUser.DownloadFileSync(fileSpec);

                        if (!string.IsNullOrEmpty(downloadFilename))
                        {
                            break;
                        }                        
                    }                    
                }
                catch (AudioServerException ex)
                {
                    LogTo.Warn("An AudioServerException was caught", ex);
                    LogTo.Warn("AudioServerException.SystemException", ex.SystemException);
                }
                catch (Exception ex)
                {
                    LogTo.Error("AudioServerException.SystemException", ex);
                    downloadFilename = string.Empty;
                }
                
                return downloadFilename;
            }
        }
                
    }
}
