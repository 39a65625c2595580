/*
 * Edits a full-duplex audio-quality task descriptor for a data-bound view, covering the duplex
 * scenario, the device role and up to two auxiliary WAV file paths. The constructor copies the
 * descriptor's values into view-model state, and ApplyChanges writes them back. In between,
 * changing the scenario or UseDefaultValues recomputes which file fields are shown, and only shown
 * fields are validated through IDataErrorInfo or saved. The view model also listens to the
 * descriptor and rebuilds its option lists when the descriptor reports a changed Scenario or
 * DeviceRole. FixAssociations copies the scenario and the mirrored role onto a paired channel's
 * descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.MVVM;
using Microsoft.Win32;
using Welsaro.Components.TaskFramework.Tasks;
using System.IO;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
   public class AQDuplexTaskDescriptorViewModel : AQTaskDescriptorViewModel, IDataErrorInfo
   {
      #region Private Members
      /// <summary>
      /// Backing field of SelectedScenario, read directly by UpdateFileVisibility, UpdateHelpImage
      /// and ApplyChanges.
      /// </summary>
      OptionViewModel<DuplexScenario> _selectedScenario;
      AQFullDuplexTaskDescriptor _taskDescriptor;
      /// <summary>
      /// Set directly in the constructor, bypassing the property setter and its visibility update.
      /// </summary>
      private bool _useDefaultValues;
      private string _error = string.Empty;
      #endregion

      #region Constructor

      public AQDuplexTaskDescriptorViewModel(AQFullDuplexTaskDescriptor td, bool showP863)
         : base(td, showP863, false)
      {
         _taskDescriptor = td;
         // The subscription lets the option lists follow later changes made to the descriptor from
         // outside this view model, for example by FixAssociations on a paired channel.
         _taskDescriptor.PropertyChanged += OnTaskDescriptorPropertyChanged;

        // Paths are copied even when the current scenario hides them; ApplyChanges blanks hidden
        // ones when saving.
        AuxSourceFilePath = _taskDescriptor.AuxSourceFilePath;
        AuxRefFilePath = _taskDescriptor.AuxReferenceFilePath;

         // Assigned before CreateScenarios because selecting a scenario there runs
         // UpdateFileVisibility, which reads this flag to decide whether the file fields are
         // hidden.
         _useDefaultValues = td.UseDefaultValues;

        BrowseForAuxSourceFileCommand = new RelayCommand(a => BrowseForAuxSourceFile());

        BrowseForAuxRefFileCommand = new RelayCommand(a => BrowseForAuxRefFile());

        CreateRoles();

         // Selecting the option that matches the descriptor goes through the SelectedScenario
         // setter, which also sets the help image and the file visibility.
         CreateScenarios();

         UpdateHelpImage();
      }

      #endregion

      #region Properties
      public bool UseDefaultValues
      {
         get { return _useDefaultValues; }
         set
         {
            // The setter has no equality check, so every assignment reruns the visibility update
            // and the notifications.
            _useDefaultValues = value;
            UpdateFileVisibility();
            // Raised so bound views re-query the validation errors for the file paths after their
            // visibility changes.
            OnPropertyChanged("AuxSourceFilePath");
            OnPropertyChanged("AuxRefFilePath");
         }
      }
      public DispatcherCollection<OptionViewModel<DuplexRole>> Roles { get; private set; }

      public DispatcherCollection<OptionViewModel<DuplexScenario>> Scenarios { get; private set; }


      #region Visible Aux Source Field
      private string auxSourceFileDescription;
      public string AuxSourceFileDescription {
           get { return auxSourceFileDescription; }
           set { SetProperty(ref auxSourceFileDescription, value, "AuxSourceFileDescription");}
      }
      #endregion

      #region Visible Aux Source File    
      private bool isAuxSourceFileVisible;
      public bool IsAuxSourceFileVisible
      {
          get { return isAuxSourceFileVisible; }
          private set { SetProperty(ref isAuxSourceFileVisible, value, "IsAuxSourceFileVisible");}
      }
      #endregion

      #region Aux Source File Location
      private string auxSourceFilePath;
      public string AuxSourceFilePath
      {
          get { return auxSourceFilePath; }
          set { SetProperty(ref auxSourceFilePath, value, "AuxSourceFilePath");}
      }
      #endregion

      #region Visible Aux Ref File       
      private bool isAuxRefFileVisible;
      public bool IsAuxRefFileVisible
      {
          get { return isAuxRefFileVisible; }
          private set { SetProperty(ref isAuxRefFileVisible, value, "IsAuxRefFileVisible");}
      }
      #endregion

      #region Aux Ref File Location
      private string auxRefFilePath;
      public string AuxRefFilePath
      {
          get { return auxRefFilePath; }
          set { SetProperty(ref auxRefFilePath, value, "AuxRefFilePath");}
      }
      #endregion

      #region Image Source
      private string helpImageSource = null;
      public string HelpImageSource
      {
          get { return helpImageSource; }
          set { SetProperty(ref helpImageSource, value, "HelpImageSource"); }
      }
      #endregion

      /// <summary>
      /// An auto-property that raises no change notification itself; CreateRoles raises
      /// "SelectedRole" after choosing one.
      /// </summary>
      public OptionViewModel<DuplexRole> SelectedRole { get; set; }
      public OptionViewModel<DuplexScenario> SelectedScenario
      {
         get { return _selectedScenario; }
         set
         {
            // Assigned first because both updates below read the field rather than the incoming
            // value.
            _selectedScenario = value;
            UpdateHelpImage();
             UpdateFileVisibility();
             // Visibility decides whether the file paths are validated, so their errors are
             // re-evaluated here.
             OnPropertyChanged("AuxSourceFilePath");
             OnPropertyChanged("AuxRefFilePath");
         }
         }


      #region Public Properties for IDataErrorInfo ...
      public override string Error
      {
         // Each ?? reaches the next field only when the one before has no error, because
         // GetValidationError returns null for a valid or hidden field.
         get { return this["AuxSourceFilePath"] ?? this["AuxRefFilePath"] ?? base.Error; }
      }

      /// <summary>
      /// Validation is delegated; any property other than the two file paths yields null.
      /// </summary>
      public string this[string propertyName]
      {
         get { return GetValidationError(propertyName); }
      }
    #endregion
    #endregion

    #region Command Members
    public ICommand BrowseForAuxSourceFileCommand { get; private set; }

    public ICommand BrowseForAuxRefFileCommand { get; private set; }

      #endregion

      #region Private Methods

      /// <summary>
      /// Cancelling the dialog makes ShowDialog return false, which leaves the path unchanged. A
      /// chosen file goes through the property setter so bound views and validation are notified.
      /// </summary>
      private void BrowseForAuxSourceFile()
      {
         var openFileDlg = new OpenFileDialog() {
            CheckFileExists = true,
            RestoreDirectory = true,
            Filter = "WAV Files (*.wav) | *.wav",
            Multiselect = false
         };

         if (!openFileDlg.ShowDialog().Value) return;

         AuxSourceFilePath = openFileDlg.FileName;
      }

      /// <summary>
      /// Same dialog settings as the source file browser, but the result is stored in the reference
      /// path.
      /// </summary>
      private void BrowseForAuxRefFile()
      {
         var openFileDlg = new OpenFileDialog()
         {
            CheckFileExists = true,
            RestoreDirectory = true,
            Filter = "WAV Files (*.wav) | *.wav",
            Multiselect = false
         };

         if (!openFileDlg.ShowDialog().Value) return;

         AuxRefFilePath = openFileDlg.FileName;
      }


      /// <summary>
      /// Only "Scenario" and "DeviceRole" trigger a rebuild; each rebuild re-selects the option
      /// matching the descriptor's new value.
      /// </summary>
      private void OnTaskDescriptorPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case "Scenario":
               CreateScenarios();
               break;

            case "DeviceRole":
               CreateRoles();
               break;

            default:
               break;
         }
      }

      public override void ApplyChanges()
      {
         // Base values are written first, before the duplex-specific fields.
         base.ApplyChanges();

        // Hidden fields are saved as empty strings. For example, in NOISE_ECHO only the source
        // path is kept and AuxReferenceFilePath is written as empty.
        string auxSourceFilePath = string.Empty;
        string auxRefFilePath = string.Empty;

        if (IsAuxSourceFileVisible)
            auxSourceFilePath = AuxSourceFilePath;

        if (IsAuxRefFileVisible)
            auxRefFilePath = AuxRefFilePath;

        _taskDescriptor.DeviceRole = SelectedRole.GetValue();
        _taskDescriptor.Scenario = _selectedScenario.GetValue();
        _taskDescriptor.AuxSourceFilePath = auxSourceFilePath;
        _taskDescriptor.AuxReferenceFilePath = auxRefFilePath;
        _taskDescriptor.UseDefaultValues = this.UseDefaultValues;
        // SetDefaultFiles runs after the empty paths are written, so none of the assignments above
        // overwrite what it sets.
        if (this.UseDefaultValues)
        {
            _taskDescriptor.SetDefaultFiles();
        }
      }

      private void CreateScenarios()
      {
         // A new collection is created on each call instead of clearing the old one, which is why
         // "Scenarios" is raised at the end so bindings pick up the new instance.
         Scenarios = new DispatcherCollection<OptionViewModel<DuplexScenario>>(System.Windows.Application.Current.Dispatcher);

         Scenarios.Add(new OptionViewModel<DuplexScenario>("Silent Echo", DuplexScenario.SILENT_ECHO));
         Scenarios.Add(new OptionViewModel<DuplexScenario>("Noise Echo", DuplexScenario.NOISE_ECHO));
         Scenarios.Add(new OptionViewModel<DuplexScenario>("Duplex Silence", DuplexScenario.DUPLEX_SILENCE));
         Scenarios.Add(new OptionViewModel<DuplexScenario>("Conversation", DuplexScenario.CONVERSATION));

         // Select the default scenario
         foreach (var option in Scenarios)
         {
            // If no option matches the descriptor's value, SelectedScenario keeps whatever option
            // it held before.
            if (option.GetValue() == _taskDescriptor.Scenario)
            {
               SelectedScenario = option;
               break;
            }
         }
         OnPropertyChanged("Scenarios");
         // The SelectedScenario setter never raises its own name, so it is raised here.
         OnPropertyChanged("SelectedScenario");
      }

      private void CreateRoles()
      {
         // As with scenarios, a fresh collection replaces the old one and is announced through
         // "Roles" at the end.
         Roles = new DispatcherCollection<OptionViewModel<DuplexRole>>(null);

         Roles.Add(new OptionViewModel<DuplexRole>("Device A", DuplexRole.DEVICE_A));
         Roles.Add(new OptionViewModel<DuplexRole>("Device B", DuplexRole.DEVICE_B));

         // Select the default role
         foreach (var option in Roles)
         {
            if (option.GetValue() == _taskDescriptor.DeviceRole)
            {
               SelectedRole = option;
               break;
            }
         }
         OnPropertyChanged("Roles");
         OnPropertyChanged("SelectedRole");
      }
       /// <summary>
      /// Update the visibility of the file path fields based on the scenario selected
      /// </summary>
      private void UpdateFileVisibility()
      {
         // Default files are used, so no file paths are needed
        if (UseDefaultValues){
         IsAuxRefFileVisible = false;
         IsAuxSourceFileVisible = false;
         AuxSourceFileDescription = string.Empty;
         return;
        }
        // ...decide based on the scenario
        switch (_selectedScenario.GetValue())
        {
          // These two scenarios take no file, so both fields are hidden and their validation
          // returns null.
          case DuplexScenario.SILENT_ECHO:
          case DuplexScenario.DUPLEX_SILENCE:
            IsAuxRefFileVisible = false;
            IsAuxSourceFileVisible = false;
            AuxSourceFileDescription = string.Empty;
            break;

          // CONVERSATION is the only case that shows both fields, so both paths are validated and
          // saved.
          case DuplexScenario.CONVERSATION:
            IsAuxRefFileVisible = true;
            IsAuxSourceFileVisible = true;
            AuxSourceFileDescription = "Conversation File:";
            break;

          // NOISE_ECHO shows only the source field, relabelled as the noise file; the reference
          // path is neither validated nor saved.
          case DuplexScenario.NOISE_ECHO:
            IsAuxRefFileVisible = false;
            IsAuxSourceFileVisible = true;
            AuxSourceFileDescription = "Noise File:";
            break;
        }
      }

      private void UpdateHelpImage()
      {
         // A scenario value not listed below leaves the image path empty.
         string imagePath = string.Empty;

         switch (_selectedScenario.GetValue())
         {
            case DuplexScenario.CONVERSATION:
               imagePath = "..\\Images\\conversation.PNG";
               break;

            case DuplexScenario.DUPLEX_SILENCE:
               imagePath = "..\\Images\\duplex_silence.PNG";
               break;

            case DuplexScenario.NOISE_ECHO:
               imagePath = "..\\Images\\noise_echo.PNG";
               break;

            case DuplexScenario.SILENT_ECHO:
               imagePath = "..\\Images\\silent_echo.PNG";
               break;
         }

         HelpImageSource = imagePath;
      }

      /// <summary>
      /// Only applies when this descriptor uses the local duplex device. The descriptor found at
      /// its ExternalDeviceChannelIndex must be full-duplex and must point back to
      /// logicalChannelIndex, so the pairing is mutual.
      /// </summary>
      public void FixAssociations(uint logicalChannelIndex, Dictionary<uint, TaskDescriptor> taskDescriptorsByChannel)
      {
         AQFullDuplexTaskDescriptor other = null;

         // Is my channel associated with another channel?
         if (_taskDescriptor.SelectedExternalDevice != TaskFramework.ExternalDevice.LocalDuplex)
         {
            return;
         }
         if (taskDescriptorsByChannel.ContainsKey(_taskDescriptor.ExternalDeviceChannelIndex))
         {
            TaskDescriptor td = taskDescriptorsByChannel[_taskDescriptor.ExternalDeviceChannelIndex];
            if (td is AQFullDuplexTaskDescriptor)
            {
               other = td as AQFullDuplexTaskDescriptor;
            }
         }
         // Example: this task on channel 1 points to channel 2, and channel 2's descriptor points
         // to 1, so channel 2 is updated. If channel 2 pointed to 3 instead, nothing changes.
         if (other == null || other.ExternalDeviceChannelIndex != logicalChannelIndex)
         {
            return;
         }
         // Update the other task
         other.Scenario = _taskDescriptor.Scenario;
         // The partner takes the opposite role: DEVICE_A here makes it DEVICE_B, and DEVICE_B
         // makes it DEVICE_A.
         switch (_taskDescriptor.DeviceRole)
         {
            case DuplexRole.DEVICE_A:
               other.DeviceRole = DuplexRole.DEVICE_B;
               break;
            case DuplexRole.DEVICE_B:
               other.DeviceRole = DuplexRole.DEVICE_A;
                break;
         }
      }

      #endregion
      #region Validation Members

      /// <summary>
      /// Lists the only properties GetValidationError checks; any other name returns null at once.
      /// </summary>
      private static readonly string[] ValidatedProperties = 
      {
         "AuxSourceFilePath",
         "AuxRefFilePath",
      };

      private string GetValidationError(string propertyName)
      {
         if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
            return null;

         string error = null;

         switch (propertyName)
         {
            case "AuxSourceFilePath":
               error = ValidateAuxSourceFilePath();
               break;
            case "AuxRefFilePath":
               error = ValidateAuxRefFilePath();
               break;
         }
         return error;
      }

        /// <summary>
        /// A hidden field is never an error. A shown field is first checked for emptiness and only
        /// then for existence on disk.
        /// </summary>
        private string ValidateAuxSourceFilePath()
        {
            string errorMessage = null;

            if (IsAuxSourceFileVisible)
            {
                if (string.IsNullOrEmpty(AuxSourceFilePath))
                {
                    errorMessage = "File path cannot be empty";
                }
                else
                {
                    // File.Exists runs each time the binding queries the error, so a file removed
                    // after being chosen is reported on the next query.
                    if (!File.Exists(AuxSourceFilePath)) { errorMessage = "File path does not exist"; }
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Mirrors ValidateAuxSourceFilePath for the reference path, gated on its own visibility
        /// flag.
        /// </summary>
        private string ValidateAuxRefFilePath()
        {
            string errorMessage = null;

            if (IsAuxRefFileVisible)
            {
                if (string.IsNullOrEmpty(AuxRefFilePath))
                {
                    errorMessage = "File path cannot be empty";
                }
                else
                {
                    if (!File.Exists(AuxRefFilePath)) { errorMessage = "File path does not exist"; }
                }
            }

            return errorMessage;
        }
        #endregion
    }
}
