using Welsaro.Components.AudioServer.Classes_Public;
using Welsaro.Components.MVVM.Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Welsaro.Components.AudioServer.WPF.ViewModel
{
   public class AudioServerSetupViewModel : ObservableObject
   {
      #region Members
      private AudioServerInfo _asInfo;
      private bool _isInvalid;
      private string _password;
      private AudioServerViewModel _selectedAudioServer;
      private string _username;
      private string url;

      #endregion

      #region Constructors
      
      /// <summary>
      /// Delegates with canUpdate false, so server list updating is off unless a caller opts in.
      /// </summary>
      public AudioServerSetupViewModel(List<AudioServerViewModel> audioServerViewModels, AudioServerInfo currentInfo) 
         : this(audioServerViewModels, currentInfo, false) { }

      public AudioServerSetupViewModel(List<AudioServerViewModel> audioServerViewModels, 
                                       AudioServerInfo currentInfo,
                                       bool canUpdate)
      {
         AudioServerViewModels = new ObservableCollection<AudioServerViewModel>();
         // Set before the loop so the URL, Username and Password fields start from currentInfo;
         // selecting a server below then overwrites them.
         ASInfo = currentInfo;
         CanUpdate = canUpdate;
         bool matched = false;
         foreach (AudioServerViewModel asvm in audioServerViewModels)
         {
            AudioServerViewModels.Add(asvm);
            // Matching is by display name only; if several servers share the name, the last one in
            // the list ends up selected.
            if (currentInfo.DisplayName == asvm.DisplayName)
            {
               matched = true;
               SelectedAudioServer = asvm;
            }
         }

         // When the current info names no listed server, the first entry is picked so a selection
         // exists whenever the list is non-empty.
         if (!matched && AudioServerViewModels.Count>0)
         {
            SelectedAudioServer = AudioServerViewModels[0];
         }
         Username = currentInfo.Username;
         Password = currentInfo.Password;
         // Loading the fields above raised IsInvalid through the setters, so it is cleared last to
         // show an unedited view.
         IsInvalid = false;
         ValidateSettingsCommand = new Welsaro.Components.MVVM.DelegateCommand(ValidateSettings);
         UpdateServerListCommand = new Welsaro.Components.MVVM.DelegateCommand(UpdateServerList);
      }

      #endregion

      #region Properties

      /// <summary>
      /// If true, updating of the server list will be available.  In some contexts, like in a dual
      /// configurator, we don't want to run this section of the code at multiple times.  So this member
      /// allows that to be set properly in those cases.
      /// </summary>
      public bool CanUpdate { get; private set; }

      /// <summary>
      /// The Audio Server Info for the local config.  The view model that draws all
      /// the stuff above.  Set in Constructor.
      /// </summary>
      public AudioServerInfo ASInfo
      {
         get { return _asInfo; }
         private set 
         {
            // Username, Password and URL are copied from the new info, so every assignment here
            // overwrites what the user typed.
            _asInfo = value;
            Username = _asInfo.Username;
            Password = _asInfo.Password;
            URL = _asInfo.URL;
         }
      }

      /// <summary>
      /// Username Property
      /// </summary>
      public string Username
      {
         get { return _username; }
         set 
         {
            // Returning on an equal value keeps a reassignment of the same text from marking the
            // view invalid.
            if (_username == value) return;
            IsInvalid = true;
            SetProperty(ref _username, value, "Username");
         }
      }

      /// <summary>
      /// Password Property
      /// </summary>
      public string Password
      {
         get { return _password; }
         set 
         {
            if (_password == value) return;
            SetProperty(ref _password, value, "Password"); 
            IsInvalid = true;
         }
      }

      /// <summary>
      /// This is set true anytime the user edits something on this view.
      /// it allows the user to go back and forth between dialogs, or to leave
      /// the dialog early.  
      /// </summary>
      public bool IsInvalid
      {
         get { return _isInvalid; }
         set 
         { 
            _isInvalid = value;
            // The field is assigned first, so SetProperty sees no change; whether a change
            // notification is raised depends on how SetProperty compares.
            SetProperty(ref _isInvalid, value, "IsInvalid"); 
         }
      }


      /// <summary>
      /// A Collection of the Audio Servers present in the Audio Server List.
      /// </summary>
      public ObservableCollection<AudioServerViewModel> AudioServerViewModels { get; private set; }

      /// <summary>
      /// The Selected Audio Server
      /// </summary>
      public AudioServerViewModel SelectedAudioServer
      {
         get { return _selectedAudioServer; }
         set 
         {
            // Reselecting the same server keeps any edited fields.
            if (_selectedAudioServer == value) return;
            _selectedAudioServer = value;
            IsInvalid = true;
            if (_selectedAudioServer != null)
            {
               // ASInfo is replaced by the selected server's info, so later URL edits write into
               // that server's info object rather than the info passed to the constructor.
               ASInfo = _selectedAudioServer.AudioServer;
               Username = _selectedAudioServer.AudioServer.Username;
               Password = _selectedAudioServer.AudioServer.Password;
               URL = _selectedAudioServer.AudioServer.URL;
            }
            // Raised after the fields are refreshed, so listeners see the new server's values.
            OnPropertyChanged("SelectedAudioServer"); 
         }
      }

      /// <summary>
      /// Returns true if a connection to the archive was successful
      /// using the user-settable username/password fields..
      /// </summary>
      public bool AreSettingsValid { get; private set; }

      #region Commands
      public ICommand UpdateServerListCommand { get; private set; }
      public ICommand ValidateSettingsCommand { get; private set; }
      #endregion
      #endregion

      #region Methods

      /// <summary>
      /// Handles the UpdateServerListCommand
      /// </summary>
      public void UpdateServerList()
      {
         OnServerListUpdated();
      }

      /// <summary>
      /// Handles the ValidateSettingsCommand
      /// </summary>
      private void ValidateSettings()
      {
         // The command path always shows the success dialog; call the public overload with false
         // to suppress it.
         ValidateSettings(true);
      }

      /// <summary>
      /// Tests a Username and Password against the selected audio server
      /// </summary>
      public void ValidateSettings(bool showSuccessDialog)
      {
         bool settingsValid = false;
         try
         {
            // Throws if SelectedAudioServer is null, which only happens with an empty server list;
            // the catch below then shows the communication error.
            AudioServerMgr asMgr = new AudioServerMgr(URL, Protocol.HTTP, 21, false, SelectedAudioServer.DisplayName);
            settingsValid = asMgr.AddUser(Username, Password,Protocol.HTTP).SettingsValid;
         }
         catch
         {
            MessageBox.Show("There was an error communicating with the server.  \r\n" +
                            "Please check your network connection and try again.\r\n" +
                            "If this is a custom server, check your CustomAudioServers.xml file.", 
                            "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            // On a failed call AreSettingsValid keeps its previous value and nothing is saved.
            return;
         }
         AreSettingsValid = settingsValid;
         StringBuilder strBld = new StringBuilder();
         if (settingsValid)
         {
            // The validated credentials are written back to the selected server only on success,
            // so a rejected password never replaces the stored one.
            SelectedAudioServer.AudioServer.Username = Username;
            SelectedAudioServer.AudioServer.Password = Password;
            SelectedAudioServer.FullURL = URL;
            IsInvalid = false;
            OnSettingsValidated();
            strBld.AppendLine("Settings are valid.");
            if (showSuccessDialog)
               MessageBox.Show(strBld.ToString(), "Success");

            // Committed last, after listeners of SettingsValidated have run and after the dialog
            // closes.
            ASInfo.CommitChanges();
         }
         else
         {
            strBld.AppendLine("Settings are invalid.");
            MessageBox.Show(strBld.ToString(), "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
         }
      }

      public string URL
      {
         get { return url; }
         set
         {
            if (url == value)
               return;

            url = value;
            // Every URL change is pushed straight into ASInfo, with no validation first.
            ASInfo.URL = url;

            OnPropertyChanged("URL");
         }
      }
      #endregion

      #region Events
      public event EventHandler SettingsValidated;
      private void OnSettingsValidated()
      {
         EventHandler handler = SettingsValidated;
         if (handler != null)
            handler(this, new System.EventArgs());
      }

      public event EventHandler ServerListUpdated;
      private void OnServerListUpdated()
      {
         EventHandler handler = ServerListUpdated;
         if (handler != null)
            handler(this, new System.EventArgs());
      }
      #endregion
   }
}
