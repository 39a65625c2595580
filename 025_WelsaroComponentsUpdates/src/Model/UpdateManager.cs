/*
 * Checks a web host for a newer release of an application and downloads its installer.
 * CheckForUpdate queues a worker that fetches an XML version file over HTTP into the assembly
 * folder, deserializes it into VersionInfo, deletes it, and compares the result with
 * CurrentVersion to set IsUpdateAvailable. That worker always ends by setting
 * VersionFileDownloadWaitHandle and raising VersionFileDownloadCompleted. DownloadUpdateFile
 * continues only when the caller has set UserWantsToUpdate and the check found an update. It then
 * saves the installer asynchronously beside the assembly and reports through the progress and
 * completion events, whose listeners read the public properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using log4net;

namespace Welsaro.Components.Updates.Model
{
    public class UpdateManager
    {
        #region Public

        /// <summary>
        /// Local files go next to the executing assembly: the downloaded version file is saved to
        /// VersionInfoFilePath, and the installer is saved to UpdateFilePath.
        /// </summary>
        public static readonly string AssemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static readonly string VersionInfoFilePath = AssemblyDir + @"\versioninfo.xml";
        public static readonly string UpdateFilePath = AssemblyDir + @"\setup.msi";

        #endregion

        #region Protected

        protected ILog LogTo;

        #endregion

        #region Private

        private string _hostName;
        /// <summary>
        /// Kept as a field so CancelUpdateDownload and the completion handler can reach the running
        /// download; a new client replaces it on each download and it is null before the first one.
        /// </summary>
        private WebClient _updateDownloadClient;
        /// <summary>
        /// Both paths are locations on the host, combined with _hostName into http URIs; they are
        /// separate from the local static paths.
        /// </summary>
        private string _updateFilePath;
        private string _versionFilePath;

        #endregion

        #region Events

        /// <summary>
        /// All three events are raised through OnEvent with EventArgs.Empty, so listeners must read
        /// the outcome from this object's properties.
        /// </summary>
        public event EventHandler<EventArgs> VersionFileDownloadCompleted;
        public event EventHandler<EventArgs> UpdateFileDownloadProgressChanged;
        public event EventHandler<EventArgs> UpdateFileDownloadCompleted;

        #endregion

        #region Properties

        public string ApplicationName { get; private set; }

        public bool IsUpdateAvailable { get; private set; }

        /// <summary>
        /// Set by the UI to approve a download; CheckForUpdate clears it and DownloadUpdateFile
        /// does nothing while it is false.
        /// </summary>
        public bool UserWantsToUpdate { get; set; }

        public bool UpdateDownloadSuccessful { get; private set; }

        public long UpdateDownloadBytesReceived { get; private set; }

        public long UpdateDownloadBytesExpected { get; private set; }

        public int UpdateDownloadProgressPercent { get; private set; }

        public Version CurrentVersion { get; private set; }

        public Version LatestVersion { get; private set; }

        public EventWaitHandle VersionFileDownloadWaitHandle { get; private set; }

        #endregion

        #region Constructor

        public UpdateManager(
            string applicationName, 
            Version currentVersion, 
            string hostName, 
            string versionInfoFilePath, 
            string updateFilePath )
        {
            LogTo = LogManager.GetLogger( string.Format( "{0} ", GetType( ) ) );

            ApplicationName = applicationName;

            CurrentVersion = currentVersion;
            _versionFilePath = versionInfoFilePath;
            _updateFilePath = updateFilePath;
            _hostName = hostName;

            IsUpdateAvailable = false;
            UserWantsToUpdate = false;
            UpdateDownloadSuccessful = false;

            // AutoReset means each Set releases one waiting thread and then the handle returns to
            // unsignalled.
            VersionFileDownloadWaitHandle = new EventWaitHandle( false, EventResetMode.AutoReset );

            LogSettings( );
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears the user's choice and the previous download result before the new check starts,
        /// so stale answers do not carry into it.
        /// </summary>
        public void CheckForUpdate( )
        {
            UserWantsToUpdate = false;
            UpdateDownloadSuccessful = false;

            // Clears any signal left over from an earlier check so a waiter blocks until this
            // check finishes.
            VersionFileDownloadWaitHandle.Reset( );

            ThreadPools.QueueUserWorkItem( StartUpdateCheckThread );
        }

        /// <summary>
        /// Expected order: CheckForUpdate has completed, then UserWantsToUpdate is set, then this
        /// call.
        /// </summary>
        public void DownloadUpdateFile( )
        {
            if ( !UserWantsToUpdate )
            {
                LogTo.Info( @"User update flag not set" );
                return;
            }

            UpdateDownloadSuccessful = false;

            ThreadPools.QueueUserWorkItem( DownloadUpdateFileThread );
        }

        /// <summary>
        /// CancelAsync makes the client finish with Cancelled set, so OnUpdateFileDownloadCompleted
        /// still runs and raises UpdateFileDownloadCompleted.
        /// </summary>
        public void CancelUpdateDownload( )
        {
            try
            {
                UpdateDownloadSuccessful = false;
                _updateDownloadClient.CancelAsync( );
            }
            catch ( Exception e )
            {
                LogTo.Error( @"CancelUpdateDownload Exception: ", e );
                throw e;
            }
        }

        /// <summary>
        /// Writes CurrentVersion in the same XML shape that DownloadVersionInfoFile reads, to the
        /// same local path as VersionInfoFilePath, then opens it with explorer.exe.
        /// </summary>
        public void CreateUpdateFile( )
        {
            var versionInfo = new VersionInfo
            {
                MajorVersion = CurrentVersion.Major,
                MinorVersion = CurrentVersion.Minor,
                BuildVersion = CurrentVersion.Build,
                RevisionVersion = CurrentVersion.Revision
            };

            using ( var writer = File.Open( AssemblyDir + @"\versioninfo.xml", FileMode.Create ) )
            {
                var x = new XmlSerializer( typeof( VersionInfo ) );
                x.Serialize( writer, versionInfo );
            }

            if ( File.Exists( AssemblyDir + @"\versioninfo.xml" ) )
            {
                // The using block only disposes the Process handle; it does not wait for explorer
                // to exit.
                using ( Process.Start( "explorer.exe", AssemblyDir + @"\versioninfo.xml" ) ) { }
            }
        }
        
        #endregion

        #region Private

        private void StartUpdateCheckThread( object data )
        {
            DownloadVersionInfoFile( );
        }

        /// <summary>
        /// Runs synchronously on the queued worker. Every exit path, including early return and
        /// exceptions, passes through the finally block, so waiters and listeners are always
        /// released.
        /// </summary>
        private void DownloadVersionInfoFile( )
        {
            var downloadClient = new WebClient( );

            try
            {
                // No port is set, so the http default applies.
                var versionFileUri = new UriBuilder( ) { Scheme = "http", Host = _hostName, Path = _versionFilePath };

                LogTo.Info( @"Starting download of version info file" );

                downloadClient.DownloadFile( versionFileUri.Uri, VersionInfoFilePath );
                if ( !File.Exists( VersionInfoFilePath ) )
                {
                    LogTo.Info( @"Could not locate version info file" );
                    return;
                }

                var doc = XDocument.Load( VersionInfoFilePath );
                var serializer = new XmlSerializer( typeof( VersionInfo ) );
                // The file is loaded into an XDocument first and then deserialized from its reader
                // into the four version fields.
                var obj = (VersionInfo) serializer.Deserialize( doc.CreateReader( ) );

                // The local copy is removed once parsed, so only LatestVersion keeps the result.
                if ( File.Exists( VersionInfoFilePath ) )
                {
                    File.Delete( VersionInfoFilePath );
                }

                var builder = new StringBuilder( );
                builder.Append( obj.MajorVersion );
                builder.Append( '.' );
                builder.Append( obj.MinorVersion );
                builder.Append( '.' );
                builder.Append( obj.BuildVersion );
                builder.Append( '.' );
                builder.Append( obj.RevisionVersion );
                LatestVersion = new Version( builder.ToString( ) );
                LogTo.InfoFormat( @"Latest Version: {0}", builder );

                if ( CurrentVersion < LatestVersion )
                {
                    IsUpdateAvailable = true;
                }
            }
            catch ( Exception e )
            {
                IsUpdateAvailable = false;
                LogTo.Error( @"Download Version Info File Exception: ", e );
            }
            finally
            {
                downloadClient.Dispose( );

                // The handle is set before the event, so a thread waiting on it is released even
                // if an event handler throws.
                VersionFileDownloadWaitHandle.Set( );
                OnEvent( VersionFileDownloadCompleted );
            }
        }

        /// <summary>
        /// When no update is available it returns without starting a download and without raising
        /// UpdateFileDownloadCompleted.
        /// </summary>
        private void DownloadUpdateFileThread( object data )
        {
            try
            {
                if ( !IsUpdateAvailable )
                {
                    LogTo.Info( @"No update available" );
                    return;
                }

                UpdateDownloadSuccessful = false;
                UpdateDownloadProgressPercent = 0;
                UpdateDownloadBytesReceived = 0;
                UpdateDownloadBytesExpected = 0;

                _updateDownloadClient = new WebClient( );
                var updateFileUri = new UriBuilder( ) { Scheme = "http", Host = _hostName, Path = _updateFilePath };

                // Handlers are attached before DownloadFileAsync so no early progress or
                // completion is lost.
                _updateDownloadClient.DownloadProgressChanged += OnUpdateFileDownloadProgressChanged;
                _updateDownloadClient.DownloadFileCompleted += OnUpdateFileDownloadCompleted;
                // Returns at once; the file arrives in the background and the outcome is reported
                // only through the two handlers.
                _updateDownloadClient.DownloadFileAsync( updateFileUri.Uri, UpdateFilePath );
            }
            catch ( Exception e )
            {
                LogTo.Error( @"Download Update File Exception: ", e );                
            }
        }

        private void OnEvent( EventHandler<EventArgs> eventToFire )
        {
            if ( eventToFire != null )
            {
                eventToFire( this, EventArgs.Empty );
            }
        }

        private void LogSettings( )
        {
            var builder = new StringBuilder( );

            builder.AppendLine( @"Update settings:" );
            builder.AppendLine( string.Format( @"Current Version: {0}", CurrentVersion ) );
            builder.AppendLine( string.Format( @"Host: {0}", _hostName ) );
            builder.AppendLine( string.Format( @"Version File: {0}", _versionFilePath ) );
            builder.AppendLine( string.Format( @"Update File: {0}", _updateFilePath ) );

            LogTo.Info( builder.ToString( ) );
        }

        #endregion

        #region Event Handling

        private void OnUpdateFileDownloadCompleted( object sender, AsyncCompletedEventArgs e )
        {
            // Detaching releases this client's references to the manager before the next download
            // replaces it.
            _updateDownloadClient.DownloadProgressChanged -= OnUpdateFileDownloadProgressChanged;
            _updateDownloadClient.DownloadFileCompleted -= OnUpdateFileDownloadCompleted;

            UpdateDownloadProgressPercent = 0;
            // Success needs all three conditions: a download cancelled through
            // CancelUpdateDownload sets Cancelled and yields false even if a partial file exists.
            UpdateDownloadSuccessful = !e.Cancelled && e.Error == null && File.Exists( UpdateFilePath );
            OnEvent( UpdateFileDownloadCompleted );
        }

        private void OnUpdateFileDownloadProgressChanged( object sender, DownloadProgressChangedEventArgs e )
        {
            UpdateDownloadProgressPercent = e.ProgressPercentage;
            UpdateDownloadBytesReceived = e.BytesReceived;
            UpdateDownloadBytesExpected = e.TotalBytesToReceive;

            // For example, a reported 150 is stored as 100, so the UI never sees a value above
            // full.
            if ( UpdateDownloadProgressPercent > 100 )
            {
                UpdateDownloadProgressPercent = 100;
            }
            
            OnEvent( UpdateFileDownloadProgressChanged );
        }

        #endregion
    }
}
