/*
 * Backs the first page of the uplink scoring wizard. It collects audio server settings, a sample
 * rate, a mode, a reference WAV, an optional logging session file and a score model, then packs
 * them into Config. The constructor builds the option lists and wires each option's
 * PropertyChanged to a handler before preselecting one, so SelectedMode and SelectedSampleRate
 * hold values from the start. Choosing a sample rate may swap in a bundled reference file.
 * NextCommand runs MoveToNextPage, which validates the inputs, rebuilds Config and raises
 * MoveNextPage so the hosting view model can read Config.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using Welsaro.Components.AudioServer;
using Welsaro.Components.AudioServer.WPF.ViewModel;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.MVVM;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Nomad.UplinkScoring.Model;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Components.Messages;

namespace Welsaro.Nomad.UplinkScoring.ViewModel
{
    /// <summary>
    /// Initial page for uplink scoring
    /// </summary>
    public class UplinkScoringSetupViewModel : ViewModelBase
    {
        #region Private Variables

        // Whether P.863 Scoring is allowed
        bool _allowP863;

        private string _loggingSessionFileName;
        private string _loggingSessionFilePath;
        /// <summary>
        /// Full path of the reference WAV. It is set either by the file dialog or by
        /// OnSampleRateChanged, and CreateConfig copies it into Config. It stays null until one of
        /// these runs.
        /// </summary>
        private string _referenceFilePath;

        LoggingSessionRepository _repository;
        OptionViewModel<ScoreModel> _selectedScoreModel;
        LoggingSessionFile _sessionFile;
        string _pKey;

        #endregion

        #region Events
        /// <summary>
        /// Raised only after MoveToNextPage passes every check and has rebuilt Config, so handlers
        /// can read Config at once.
        /// </summary>
        public event EventHandler MoveNextPage;
        #endregion

        #region Public Properties

        public AudioServerSetupViewModel AudioServerVM { get; private set; }

        public ObservableCollection<OptionViewModel<AudioSampleRate>> SampleRates { get; private set; }

        public AudioSampleRate SelectedSampleRate { get; private set; }

        public ObservableCollection<OptionViewModel<UplinkScoringMode>> Modes { get; private set; }

        public UplinkScoringMode SelectedMode { get; private set; }

        public string ReferenceFileName
        {
            get
            {
                // Shows only the file-name part of the path; empty while no reference has been
                // chosen or found.
                if (!String.IsNullOrEmpty(_referenceFilePath))
                {
                    return Path.GetFileName(_referenceFilePath);
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Null until the first successful MoveToNextPage, and replaced with a new instance on each
        /// later one.
        /// </summary>
        public UplinkScoringConfig Config { get; private set; }

        public string LoggingSessionFilePath
        {
            get { return _loggingSessionFilePath; }
            private set
            {
                _loggingSessionFilePath = value;
                OnPropertyChanged("LoggingSessionFilePath");
            }
        }

        public string LoggingSessionFileName
        {
            get { return _loggingSessionFileName; }
            private set
            {
                _loggingSessionFileName = value;
                OnPropertyChanged("LoggingSessionFileName");
            }
        }

        public ObservableCollection<OptionViewModel<ScoreModel>> ScoringModels { get; private set; }

        public OptionViewModel<ScoreModel> SelectedScoreModel
        {
            get { return _selectedScoreModel; }
            set
            {
                _selectedScoreModel = value;
                OnPropertyChanged("SelectedScoreModel");
            }
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand ExitCommand { get; private set; }

        public System.Windows.Input.ICommand NextCommand { get; private set; }

        public System.Windows.Input.ICommand SelectReferenceFileCommand { get; private set; }

        public System.Windows.Input.ICommand SelectLoggingSessionFileCommand { get; private set; }

        #endregion

        #region Constructor
        /// <param name="allowP863">
        /// true if P863 is available for selection, false otherwise.</param>
        public UplinkScoringSetupViewModel(
            List<AudioServerInfo> audioServers,
            AudioServerInfo currentInfo,
            LoggingSessionFile sessionFile,
            LoggingSessionRepository repository,
            bool allowP863,
            string pKey)
        {
            _allowP863 = allowP863;
            _sessionFile = sessionFile;
            _repository = repository;

            // A null key is stored as an empty string, so _pKey and the key passed to
            // UplinkScoringConfig are never null.
            if (pKey is null)
            {
                _pKey = string.Empty;

            }
            else
            {
                _pKey = pKey;
            }
            // A supplied session prefills the path and name shown on the page. CreateModes then
            // preselects UseExistingSession for the same reason.
            if (_sessionFile != null)
            {
                LoggingSessionFilePath = _sessionFile.FilePath;
                LoggingSessionFileName = _sessionFile.FileName;
            }

            // CreateModes relies on _sessionFile being assigned above to choose the initial mode.
            CreateAudioServerVM(audioServers, currentInfo);
            CreateSampleRates();
            CreateModes();
            CreateScoreModels();

            ExitCommand = new RelayCommand(a => { base.OnRequestClose(); });
            NextCommand = new RelayCommand(a =>
            {
                MoveToNextPage();
            });
            SelectReferenceFileCommand = new RelayCommand(a =>
            {
                SelectReferenceFile();
            });
            SelectLoggingSessionFileCommand = new RelayCommand(a =>
            {
                SelectLoggingSessionFile();
            });
        }

        private void CreateScoreModels()
        {
            ScoringModels = new ObservableCollection<OptionViewModel<ScoreModel>>();

            // POLQA (P.863) is the only model offered, and only when allowed. Otherwise the list
            // stays empty, SelectedScoreModel stays null and CreateConfig leaves ScoringModel as
            // UplinkScoringConfig set it.
            if (_allowP863)
            {
                ScoringModels.Add(new OptionViewModel<ScoreModel>("POLQA", ScoreModel.P863));
            }
           

            if (ScoringModels.Count > 0)
            {
                SelectedScoreModel = ScoringModels[0];
            }
        }
        #endregion

        private void CreateModes()
        {
            Modes = new ObservableCollection<OptionViewModel<UplinkScoringMode>>();
            Modes.Add(new OptionViewModel<UplinkScoringMode>(
               Resource1.CreateNewLoggingSession,
               UplinkScoringMode.CreateNewSession));

            Modes.Add(new OptionViewModel<UplinkScoringMode>(
              Resource1.RetrieveForExistingSession,
              UplinkScoringMode.UseExistingSession));

            // Handlers are attached before any option is selected, so setting IsSelected below
            // runs OnModeChanged and assigns SelectedMode. Reversing these steps would leave
            // SelectedMode at its default.
            foreach (OptionViewModel<UplinkScoringMode> mode in Modes)
            {
                mode.PropertyChanged += new PropertyChangedEventHandler(OnModeChanged);
            }

            // When a session is supplied, retrieving into that session is preselected; when there
            // is none, creating a new session is.
            if (_sessionFile != null)
            {
                foreach (OptionViewModel<UplinkScoringMode> mode in Modes)
                {
                    if (mode.GetValue() == UplinkScoringMode.UseExistingSession)
                    {
                        mode.IsSelected = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (OptionViewModel<UplinkScoringMode> mode in Modes)
                {
                    if (mode.GetValue() == UplinkScoringMode.CreateNewSession)
                    {
                        mode.IsSelected = true;
                        break;
                    }
                }
            }
        }

        private void CreateSampleRates()
        {
            SampleRates = new ObservableCollection<OptionViewModel<AudioSampleRate>>();
            SampleRates.Add(new OptionViewModel<AudioSampleRate>(
                "8 kHz",
                AudioSampleRate.Rate8kHz));
            
            SampleRates.Add(new OptionViewModel<AudioSampleRate>(
               "16 kHz",
               AudioSampleRate.Rate16kHz));
            
            SampleRates.Add(new OptionViewModel<AudioSampleRate>(
               "48 kHz",
               AudioSampleRate.Rate48kHz));

            // Handlers are attached before the first rate is selected. Selecting 8 kHz below
            // therefore fires OnSampleRateChanged, which sets SelectedSampleRate and, if the
            // bundled narrowband file exists, the reference path.
            foreach (OptionViewModel<AudioSampleRate> sampleRate in SampleRates)
            {
                sampleRate.PropertyChanged += new PropertyChangedEventHandler(OnSampleRateChanged);
            }
            if (SampleRates.Count > 0)
            {
                SampleRates[0].IsSelected = true;
            }
        }

        private void CreateAudioServerVM(
            List<AudioServerInfo> audioServers, 
            AudioServerInfo currentInfo)
        {
            List<AudioServerViewModel> audioServerVMs = new List<AudioServerViewModel>();

            foreach (AudioServerInfo info in audioServers)
            {
                audioServerVMs.Add(new AudioServerViewModel(info));
            }


            // When there is no current server, a placeholder with an empty username, an empty
            // password and a fixed location string seeds the setup view model.
            if (currentInfo is null)
            {
                currentInfo = new AudioServerInfo(string.Empty, string.Empty, "audioserver.example/html/sessions", null, null);
            }
            AudioServerVM = new AudioServerSetupViewModel(audioServerVMs, currentInfo);
        }

        private void CreateConfig()
        {
            // Built fresh from the page's current state. The reference path may still be null if
            // none was chosen or found.
            Config = new UplinkScoringConfig(_allowP863, _pKey);
            Config.ReferenceFilePath = _referenceFilePath;
            Config.SampleRate = SelectedSampleRate;
            Config.Mode = SelectedMode;
            Config.SessionFile = _sessionFile;
            Config.Repository = _repository;

            if (SelectedScoreModel != null)
            {
                Config.ScoringModel = SelectedScoreModel.GetValue();
            }
            // Combines the credentials typed into AudioServerVM with the full URL of the server
            // selected there.
            Config.AudioServerInfo = new AudioServerInfo(
              AudioServerVM.Username,
              AudioServerVM.Password,
              AudioServerVM.SelectedAudioServer.FullURL,
              null,
              null);
        }

        /// <summary>
        /// Checks the session file only in UseExistingSession mode; in CreateNewSession mode it
        /// returns true without looking at the path. showError decides whether a message box
        /// explains a failure.
        /// </summary>
        private bool IsSessionFileValid(bool showError)
        {
            if (SelectedMode == UplinkScoringMode.UseExistingSession)
            {
                if (String.IsNullOrEmpty(LoggingSessionFilePath))
                {
                    if (showError)
                    {
                        MessageBox.Show("Please select a valid logging session file.", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return false;
                }

                // A path that is set but fails LoggingSessionFile.IsLoggingSessionFile is also
                // rejected.
                if (!LoggingSessionFile.IsLoggingSessionFile(LoggingSessionFilePath))
                {
                    if (showError)
                    {
                        MessageBox.Show("Selected file is not a valid logging session file.\r\n" +
                            "Please select a different file.", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return false;
                }
            }

            return true;
        }

        #region Command Implementations
        private void MoveToNextPage()
        {
            // Validates the server settings first and then reads AreSettingsValid. A failure stops
            // here with a message, and nothing else changes.
            AudioServerVM.ValidateSettings(false);            

            if (!AudioServerVM.AreSettingsValid)
            {
                MessageBox.Show("Audio Server settings are not valid!");
                return;
            }

            // IsSessionFileValid is asked to show its own error message, so nothing more is shown
            // here when it fails.
            if (IsSessionFileValid(true))
            {
                if (SelectedMode == UplinkScoringMode.UseExistingSession)
                {
                    // Parsed only after validation has passed. This replaces any session given to
                    // the constructor, so Config carries the file the user picked.
                    _sessionFile = LoggingSessionFile.Parse(LoggingSessionFilePath);
                }

                CreateConfig();

                if (MoveNextPage != null)
                {
                    MoveNextPage(this, EventArgs.Empty);
                }
            }
        }

        private bool CanMoveToNextPage()
        {
            if(!AudioServerVM.AreSettingsValid)
            {
                return false;
            }
            return true;
        }

        private void SelectReferenceFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "WAV Files (*.wav) | *.wav";
            fileDialog.Multiselect = false;
            fileDialog.RestoreDirectory = true;

            // Cancelling the dialog leaves the current reference unchanged.
            if ((bool)fileDialog.ShowDialog())
            {
                _referenceFilePath = fileDialog.FileName;
                OnPropertyChanged("ReferenceFileName");
            }
        }

        private void SelectLoggingSessionFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Logging Session Files (*.txt) | *.txt";
            fileDialog.Multiselect = false;
            fileDialog.RestoreDirectory = true;

            // The shown name is derived from the chosen path. A cancelled dialog keeps the earlier
            // path and name.
            if ((bool)fileDialog.ShowDialog())
            {
                LoggingSessionFilePath = fileDialog.FileName;
                LoggingSessionFileName = Path.GetFileName(LoggingSessionFilePath);
            }
        }
        #endregion

        #region Property Changed Method

        /// <summary>
        /// Runs on every property change of a mode option. Only a change that leaves the option
        /// selected updates SelectedMode, so the other option's deselect is ignored.
        /// </summary>
        private void OnModeChanged(object sender, PropertyChangedEventArgs e)
        {
            OptionViewModel<UplinkScoringMode> radioButton = sender as OptionViewModel<UplinkScoringMode>;

            if (radioButton == null)
            {
                return;
            }

            if (radioButton.IsSelected)
            {
                SelectedMode = radioButton.GetValue();
            }
        }

        private void OnSampleRateChanged(object sender, PropertyChangedEventArgs e)
        {
            OptionViewModel<AudioSampleRate> radioButton = sender as OptionViewModel<AudioSampleRate>;

            if (radioButton == null)
            {
                return;
            }

            if (radioButton.IsSelected)
            {
                SelectedSampleRate = radioButton.GetValue();
                // Each rate maps to one bundled reference: 8 kHz to narrowband, 16 kHz to wideband
                // and 48 kHz to super-wideband. The bundled file replaces the current reference
                // only if it exists; otherwise the earlier choice, including a user-picked file,
                // stays.
                switch (SelectedSampleRate)
                {
                    case AudioSampleRate.Rate8kHz:
                        if(File.Exists(GetNarrowbandFileSpec()))
                        {
                            _referenceFilePath = GetNarrowbandFileSpec();
                            OnPropertyChanged("ReferenceFileName");
                        }                       
                        break;

                    case AudioSampleRate.Rate16kHz:
                        if (File.Exists(GetWidebandFileSpec()))
                        {
                            _referenceFilePath = GetWidebandFileSpec();
                            OnPropertyChanged("ReferenceFileName");
                        }
                        break;

                    case AudioSampleRate.Rate48kHz:
                        if (File.Exists(GetSuperWidebandFileSpec()))
                        {
                            _referenceFilePath = GetSuperWidebandFileSpec();
                            OnPropertyChanged("ReferenceFileName");
                        }
                        break;
                }
            }
        }
        #endregion

        #region Private Methods

        private string GetWidebandFileSpec()
        {
            // Each bundled reference has a fixed file name under the Audio Files folder next to
            // the running assembly.
            string fileName = string.Format("{0}Audio Files\\{1}", GetCurrentDirectory(), "wide_usasts_109dB.wav");
            return fileName;
        }

        private string GetNarrowbandFileSpec()
        {
            string fileName = string.Format("{0}Audio Files\\{1}", GetCurrentDirectory(), "narr_usasts_107dB.wav");
            return fileName;
        }
        private string GetSuperWidebandFileSpec()
        {
            string fileName = string.Format("{0}Audio Files\\{1}", GetCurrentDirectory(), "swb_ref_48kHz.wav");
            return fileName;
        }

        /// <summary>
        /// Returns the folder of the executing assembly with a trailing backslash, so the callers'
        /// format strings join the parts without adding a separator. For example, an assembly in
        /// folder D gives "D\", and the narrowband spec becomes "D\Audio
        /// Files\narr_usasts_107dB.wav".
        /// </summary>
        private string GetCurrentDirectory()
        {
            return $"{Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)}\\";
        }
        #endregion
    }
}
