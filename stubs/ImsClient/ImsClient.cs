// Stands in for the IMS calling client (the program at the configured Boghe path) through which the
// mobile audio-quality task sources its reference into an IMS call and records the far end. There is
// no IMS core here: the client registers when its program file is there, and the call loops back, so
// a recording holds what was being played while it ran.
using System;
using System.IO;

namespace ImsClientLib
{
    public class ImsClient : IDisposable
    {
        private readonly string _clientPath;
        private readonly object _lock = new object();
        private string _playing;
        private string _recording;
        private bool _registered;

        public ImsClient(string clientPath)
        {
            _clientPath = clientPath;
        }

        public string ClientName { get; set; }

        public string SIP { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>Registers with the SIP host; false when the client program or the host is missing.</summary>
        public bool SetUpImsClient()
        {
            _registered = !string.IsNullOrEmpty(_clientPath) && File.Exists(_clientPath) && !string.IsNullOrEmpty(SIP);
            return _registered;
        }

        public bool StartMediaPlayback(string path)
        {
            lock (_lock)
            {
                if (!_registered || !File.Exists(path))
                    return false;
                _playing = path;
                return true;
            }
        }

        public void StopMediaPlayback()
        {
            lock (_lock)
            {
                _playing = null;
            }
        }

        public bool StartMediaRecording(string path)
        {
            lock (_lock)
            {
                if (!_registered || string.IsNullOrEmpty(path))
                    return false;
                _recording = path;
                return true;
            }
        }

        /// <summary>Writes what came back over the looped call (the file being played) to the recording.</summary>
        public void StopMediaRecording()
        {
            lock (_lock)
            {
                if (_recording == null)
                    return;
                if (_playing != null)
                    File.Copy(_playing, _recording, true);
                _recording = null;
            }
        }

        public void DestroyImsClient()
        {
            StopMediaRecording();
            StopMediaPlayback();
            _registered = false;
        }

        public void Dispose()
        {
            DestroyImsClient();
        }
    }
}
