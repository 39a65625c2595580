/*
 * Represents one dated recording folder on an audio server, identified by DNIS, ANI, month and
 * day, and builds its folder URI by appending its own ToString name plus a slash to the listing
 * page URI. DownloadFileList fills FileList through AudioServerUtils.GetDirectoryFileList and then
 * sets DownloadWaitHandle, so a thread waiting on that handle can go on to read the new list.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Threading;

namespace Welsaro.Components.AudioServer
{
    public class AudioServerDirectory
    {
        private readonly string _dnis;
        private readonly string _ani;
        private Uri _folderUri;
        private List<AudioServerFileSpec> _fileList;
        /// <summary>
        /// Auto-reset event created unsignalled; each successful DownloadFileList call sets it,
        /// releasing one waiter before it resets itself.
        /// </summary>
        private AutoResetEvent _downloadWaitHandle;

        public string DNIS
        {
            get { return _dnis; }
        }

        public string ANI
        {
            get { return _ani; }
        }

        public Uri FolderUri
        {
            get { return _folderUri; }
        }

        public List<AudioServerFileSpec> FileList
        {
            get { return _fileList; }
        }

        public AutoResetEvent DownloadWaitHandle
        {
            get {return _downloadWaitHandle; }
        }

        public string Month { get; private set; }
        public string Day { get; private set; }

        internal AudioServerDirectory(Uri pageUri, string dnis, string ani, string month, string day)
        {
            this._dnis = dnis;
            this._ani = ani;
            this.Month = month;
            this.Day = day;
            this._fileList = new List<AudioServerFileSpec>();

            this._downloadWaitHandle = new AutoResetEvent(false);

            // Must run after the fields are assigned, because the folder name comes from ToString,
            // which reads DNIS, ANI, Month and Day.
            BuildFolderUri(pageUri);
        }

        void BuildFolderUri(Uri aPageUri)
        {
            // The folder name is appended straight onto the page URI, so a page of .../u/ gives
            // .../u/1234-99-MMDD/.
            StringBuilder builder = new StringBuilder(aPageUri.ToString());
            builder.Append(this.ToString());
            builder.Append("/");
            _folderUri = new Uri(builder.ToString());
        }

        /// <summary>
        /// Downloads the list of audio files for this directory.
        /// DownloadWaitHandle is signalled when the list is ready.
        /// </summary>
        public List<AudioServerFileSpec> DownloadFileList() 
        {  
            // Replaces the list rather than adding to it; the event is set only if the listing
            // call returns without throwing.
            _fileList = AudioServerUtils.GetDirectoryFileList(this);
            this._downloadWaitHandle.Set();
            return _fileList;
        }

        public override string ToString()
        {
            // Joins DNIS and ANI with dashes and Month and Day with nothing between them, e.g.
            // 1234, 99, MM, DD gives 1234-99-MMDD, the dnis-ani-date shape that GetPageDirectories
            // parses.
            return string.Format("{0}-{1}-{2}{3}", _dnis, _ani, Month, Day);
        }
    }
}
