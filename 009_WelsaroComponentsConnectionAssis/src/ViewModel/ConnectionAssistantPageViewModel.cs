/*
 * Drives a WPF page for choosing a directory listing from a session, with commands for refreshing,
 * editing audio-server settings, OK and Cancel. A refresh asks the session to reload, and the
 * session's DirectoriesUpdated event rebuilds the bound collection. That rebuild selects the first
 * entry, or flags the page invalid when the list is empty. OK copies the selection to the session
 * and sets Success before requesting close. Cancel clears Success. The dialed and dialing-from
 * numbers are derived from the current selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Welsaro.Components.AudioServer;
using Welsaro.Components.AudioServer.WPF.ViewModel;
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.UI.WPF.View;
using Welsaro.Components.MVVM;

namespace Welsaro.Components.ConnectionAssistant.ViewModel
{
    public class ConnectionAssistantPageViewModel :  ViewModelBase
    {
        private AudioServerInfo _audioServerInfo = null;
        private List<AudioServerInfo> _audioServers = null;
        private DispatcherCollection<DirectoryListing> _directories = null;
        private DirectoryListing _selectedDirectory = null;

        private ConnectionAssistantSession _session = null;

        /// <summary>
        /// This is set only by UpdateDirectories. It becomes true for an empty session list and
        /// false once a first entry is selected. A null list leaves it unchanged.
        /// </summary>
        private bool _isinvalid = false;

        public ConnectionAssistantPageViewModel(ConnectionAssistantSession session, AudioServerInfo asInfo, List<AudioServerInfo> audioServers)
        {
            RefreshCommand = new RelayCommand(param => RefreshDirectories());
            EditAudioServerSettingCommand = new RelayCommand(param => EditAudioServerSetting());
            OKCommand = new RelayCommand(param => OK());
            CancelCommand = new RelayCommand(param => Cancel());

            _session = session;
            // The handler is subscribed before RefreshDirectories runs below, so any
            // DirectoriesUpdated raised by that refresh reaches UpdateDirectories.
            _session.DirectoriesUpdated += UpdateDirectories;

            _audioServerInfo = asInfo;

            _audioServers = audioServers;
            // A null server list disables settings editing, which EditAudioServerSetting depends
            // on because it iterates this list.
            if (null == _audioServers)
            {
                AllowEditAudioServerSettings = false;
            }
            else
            {
                AllowEditAudioServerSettings = true;
            }

            RefreshDirectories();
            // Success stays false unless OK runs.
            Success = false;

            // An invalid session opens the modal settings dialog from within the constructor,
            // before the page is shown, when settings editing is offered.
            if (false == session.IsValid && AllowEditAudioServerSettings)
            {
                EditAudioServerSetting();
            }
        }

        public ICommand RefreshCommand { get; private set; }
        public ICommand EditAudioServerSettingCommand { get; private set; }

        public ICommand OKCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public bool AllowEditAudioServerSettings { get; private set; }
        public bool Success { get; set; }

        public bool IsInvalid
        {
            get
            {
                return _isinvalid;
            }
            set
            {
                _isinvalid = value;
                OnPropertyChanged("IsInvalid");
            }
        }

        public DirectoryListing SelectedDirectory
        {
            get
            {
                return _selectedDirectory;
            }
            set
            {
                // The two derived read-only properties read _selectedDirectory directly, so they
                // must be re-announced here for bindings to refresh.
                _selectedDirectory = value;
                OnPropertyChanged("SelectedDirectory");
                OnPropertyChanged("NumberDialed");
                OnPropertyChanged("NumberDialingFrom");
            }
        }

        public DispatcherCollection<DirectoryListing> Directories
        {
            get 
            {
                return _directories;
            }
            private set
            {
                _directories = value;
                OnPropertyChanged("Directories");
            }
        }

        public String NumberDialed
        {
            get
            {
                // No selection yields an empty string rather than null for the bound text.
                if (null == _selectedDirectory)
                {
                    return "";
                }
                else
                {
                    return _selectedDirectory.DNIS;
                }
            }
        }
        
        public String NumberDialingFrom
        {
            get
            {
                if (null == _selectedDirectory)
                {
                    return "";
                }
                else
                {
                    return _selectedDirectory.ANI;
                }
            }
        }

        private void RefreshDirectories()
        {
            _session.RefreshDirectoryList();
        }

        private void UpdateDirectories(object sender, EventArgs e)
        {
            // Each update replaces the collection with a new one bound to the application
            // dispatcher, so entries from earlier loads never accumulate. The property setter
            // raises the Directories notification.
            Directories = new DispatcherCollection<DirectoryListing>(Application.Current.Dispatcher);
            // A null session list leaves the fresh collection empty, and IsInvalid and
            // SelectedDirectory keep their old values.
            if (null != _session.Directories)
            {
                foreach (DirectoryListing directory in _session.Directories)
                {
                    Directories.Add(directory);
                }

                // For example, three listings select the first one and clear IsInvalid. Zero
                // listings set IsInvalid but keep the previous SelectedDirectory, which no longer
                // appears in Directories.
                if (0 < Directories.Count)
                {
                    SelectedDirectory = Directories[0];
                    IsInvalid = false;
                }
                else
                {
                    IsInvalid = true;
                }
            }
        }

        /// <summary>
        /// New settings reach the session and trigger a reload only when the dialog closes by OK
        /// with valid settings.
        /// </summary>
        private void EditAudioServerSetting()
        {
            List<AudioServerViewModel> asSelections = new List<AudioServerViewModel>();
            foreach (AudioServerInfo audioServerInfo in _audioServers)
            {
                asSelections.Add(new AudioServerViewModel(audioServerInfo));
            }

            AudioServerSetupViewModel asViewModel = new AudioServerSetupViewModel(asSelections, _audioServerInfo);
            EditAudioServerSettingsWindow window = new EditAudioServerSettingsWindow(asViewModel);
            // ShowDialog returns a nullable bool, so comparing it with true treats a null result
            // as cancelled.
            if (window.ShowDialog() == true && asViewModel.AreSettingsValid)
            {
                // The new info replaces the stored one before the session is updated, so a later
                // edit starts from these settings.
                _audioServerInfo = new AudioServerInfo(asViewModel.Username, asViewModel.Password, asViewModel.SelectedAudioServer.FullURL);
                _session.UpdateAudioServer(_audioServerInfo.URL, _audioServerInfo.Username, _audioServerInfo.Password);
                RefreshDirectories();
            }
        }

        private void OK()
        {
            // The selection reaches the session only here. Changing SelectedDirectory on the page
            // alone never updates the session.
            _session.SelectedDirectory = SelectedDirectory;
            Success = true;
            Close();
        }

        private void Cancel()
        {
            Success = false;
            Close();
        }

        /// <summary>
        /// Close only raises the request through ViewModelBase. Both OK and Cancel set Success
        /// before calling it.
        /// </summary>
        private void Close()
        {
            OnRequestClose();
        }
    }
}
