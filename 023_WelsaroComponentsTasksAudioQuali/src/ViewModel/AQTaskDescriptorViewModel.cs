/*
 * Backs the settings view of an audio quality task. It exposes the task descriptor and keeps a
 * list of reference wave files and the chosen one. It also shows that file's length, sample rate
 * in kHz and compression. Picking a reference file, setting ReferenceFilePath or browsing for a
 * new file all read the wave header and write the path back into the descriptor, so the descriptor
 * and the displayed details move together. Reference lists come from the shared SharedCompnentInfo
 * store, and a VQTT task with no external device is limited to narrowband_ref.wav. Session end
 * settings and the overall error are delegated to an AQSessionEndViewModel built in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Welsaro.Components.MVVM;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.WaveData.Classes;
using Miroria.Components.Shared;
using log4net;
using Microsoft.Win32;
using Miroria.Components.Hardware;
using Welsaro.Components.TaskFramework.UI.ViewModel.TaskManager;
using Welsaro.Components.TaskFramework.Devices;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{

    public class AQTaskDescriptorViewModel : ObservableObject, ITaskDescriptorViewModel, IDisposable, IDataErrorInfo
    {
        private ICommand _browseForFileCommand;
        private string _referenceFileName;
        private string _referenceFilePath;
        private AQTaskDescriptor _taskDescriptor;
        private bool _isLandlineRemoteUnit;

        public AQTaskDescriptor TaskDescriptor { get { return _taskDescriptor; } private set { SetProperty(ref _taskDescriptor, value); } }

        /// <summary>
        /// The setter raises no change notification. Setting true also forces the descriptor's
        /// external device to the landline remote receiver, while setting false leaves the device
        /// as it was.
        /// </summary>
        public bool IsLandlineRemoteUnit
        {
            get { return _isLandlineRemoteUnit; }
            set
            {
                _isLandlineRemoteUnit = value;

                if (value)
                {
                    _taskDescriptor.SelectedExternalDevice = ExternalDevice.LandLineRemoteReceiver;
                }
            }
        }

        bool showRefFile;
        public bool ShowRefFile
        {
            get { return showRefFile; }
            private set { SetProperty(ref showRefFile, value); }
        }
        AQSessionEndViewModel endVM;
        public AQSessionEndViewModel EndVM
        {
            get { return endVM; }
            private set { SetProperty(ref endVM, value); }
        }
        string compressionCode;
        public string CompressionCode
        {
            get { return compressionCode; }
            private set { SetProperty(ref compressionCode, value); }
        }
        int sampleRatekHz;
        public int SampleRatekHz
        {
            get { return sampleRatekHz; }
            private set { SetProperty(ref sampleRatekHz, value); }
        }
        float refFileLengthSeconds;
        public float RefFileLengthSeconds
        {
            get { return refFileLengthSeconds; }
            private set { SetProperty(ref refFileLengthSeconds, value); }
        }

        public string ReferenceFileName
        {
            get { return _referenceFileName; }
            set
            {
                _referenceFileName = value;
                OnPropertyChanged(nameof(ReferenceFileName));
            }
        }

        /// <summary>
        /// Reads the header of the current reference path and shows one warning box if the file is
        /// invalid, if its kHz rate differs from the rate mapped from the descriptor, or if its
        /// rounded length exceeds 10 seconds. It returns nothing and changes no state.
        /// </summary>
        public void ValidateSampleRate()
        {
            float refFileLength = 0;
            int refSampleRate = 0;
            string error = "";
            WaveHeader header = new WaveHeader(_referenceFilePath);
            if (!header.IsValid)
            {
                error += "Wave File is not valid. ";
            }
            else
            {

                // Maps the descriptor's rate to kHz. For the 11, 22, 44, 64 and 96 kHz members
                // refSampleRate stays 0, so a file with any non-zero kHz rate is reported as
                // mismatched. Values not listed fall back to 8.
                switch (_taskDescriptor.SampleRate)
                {
                    case AudioSampleRate.Rate16kHz:
                        refSampleRate = 16;
                        break;
                    case (AudioSampleRate.Rate32kHz):
                        refSampleRate = 32;
                        break;
                    case (AudioSampleRate.Rate48kHz):
                        refSampleRate = 48;
                        break;
                    case (AudioSampleRate.Rate8kHz):
                        refSampleRate = 8;
                        break;
                    case AudioSampleRate.Rate11kHz:
                    case AudioSampleRate.Rate22kHz:
                    case AudioSampleRate.Rate44kHz:
                    case AudioSampleRate.Rate64kHz:
                    case AudioSampleRate.Rate96kHz:
                        break;
                    default:
                        refSampleRate = (int)8;
                        break;
                }
                // Rounded to one decimal before the 10-second test: 10.04 s becomes 10.0 and
                // passes, while 10.16 s becomes 10.2 and fails.
                refFileLength = (float)Math.Round(header.LengthSeconds, 1);
                // Compares against the SampleRatekHz property, filled by GetRefFileDetails or
                // BrowseForFile, not against the rate in the header just read here.
                if (SampleRatekHz != refSampleRate)
                {
                    error = "Sample Rate does not match. ";
                }
                error += (refFileLength > 10) ? "File Length is more than 10 seconds." : "";
            }
            // Repeats the three checks so the box appears only when at least one message was
            // built.
            if (!header.IsValid || SampleRatekHz != refSampleRate || refFileLength > 10)
            {
                MessageBox.Show(error, "Wave File Warning", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Only a changed value triggers GetRefFileDetails, which reloads the displayed details and
        /// copies the path into the descriptor.
        /// </summary>
        public string ReferenceFilePath
        {
            get { return _referenceFilePath; }
            set
            {
                if (SetProperty(ref _referenceFilePath, value))
                {
                    GetRefFileDetails();
                }
            }
        }

        /// <summary>
        /// Full set of reference files loaded at construction. ReferenceFiles is either this list
        /// or a filtered copy of it, and the rate fallback in SelectedReferenceFile searches this
        /// full list.
        /// </summary>
        List<ReferenceFile> allreferenceFiles;
        public List<ReferenceFile> AllReferenceFiles
        {
            get { return allreferenceFiles; }
            set { allreferenceFiles = value; }
        }

        List<ReferenceFile> referenceFiles;
        public List<ReferenceFile> ReferenceFiles
        {
            get { return referenceFiles; }
            set { SetProperty(ref referenceFiles, value); }
        }

        bool initialload;
        ReferenceFile selectedReferenceFile;
        public ReferenceFile SelectedReferenceFile
        {
            get { return selectedReferenceFile; }
            set
            {
                // The numeric value of the descriptor's SampleRate enum is compared with the
                // file's SampleRate. A null value is stored as the selection without any
                // comparison. On a mismatch, the setter calls itself again with the first file
                // of the matching rate.
                if (value == null)
                {
                    SetProperty(ref selectedReferenceFile, value);
                    return;
                }
                uint samplerate = (uint)_taskDescriptor.SampleRate;
                if (Convert.ToInt32(samplerate) != value.SampleRate)
                {
                    MessageBox.Show("Selected Reference does not match the Sample Rate selected. Setting the default reference file");
                    // The recursive call passes through the same check. When no file has the
                    // descriptor's rate, FirstOrDefault yields null and the null branch stores an
                    // empty selection.
                    SelectedReferenceFile = AllReferenceFiles.Where(x => x.SampleRate == samplerate).FirstOrDefault();
                }
                else
                {
                    SetProperty(ref selectedReferenceFile, value);
                    // In this chained assignment the ReferenceFilePath setter runs
                    // GetRefFileDetails only when the path changed. The descriptor then receives
                    // the same path directly, which also covers an unchanged path.
                    TaskDescriptor.ReferenceFilePath = ReferenceFilePath = SelectedReferenceFile.SourceFileName;
                }
            }
        }

        /// <summary>
        /// Browse for new reference file command.
        /// </summary>
        public ICommand BrowseForFileCommand
        {
            get { return _browseForFileCommand ?? (_browseForFileCommand = new RelayCommand(a => BrowseForFile())); }
        }

        private void BrowseForFile()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.DefaultExt = ".wav";
            ofd.Filter = "Wave Files (*.wav) | *.wav";
            ofd.Multiselect = false;
            ofd.ValidateNames = true;
            ofd.RestoreDirectory = true;
            // A cancelled dialog ends here with nothing changed.
            if (!((bool)ofd.ShowDialog())) { return; }

            WaveHeader header = new WaveHeader(ofd.FileName);
            if (header.IsValid)
            {
                // The displayed length, kHz and compression are updated before the checks below,
                // so they show the browsed file even when it is then rejected.
                RefFileLengthSeconds = (float)Math.Round(header.LengthSeconds, 1);
                // Integer division: 8000 Hz gives 8, while 44100 Hz gives 44 and is rejected
                // below.
                SampleRatekHz = header.SampleRate / 1000;
                CompressionCode = Enum.GetName(typeof(CompressionCode), header.Compression);
                if (RefFileLengthSeconds > 10)
                {
                    MessageBox.Show("Reference file duration cannot be more than 10secs");
                    return;
                }
                if (SampleRatekHz == 8 || SampleRatekHz == 16 || SampleRatekHz == 48)
                {
                    // Duplicates are matched on file name alone, ignoring case, so the same name
                    // in another folder also counts as already present.
                    if (SharedCompnentInfo.Instance.ReferenceFiles.Where(x => (Path.GetFileName(x.SourceFileName).ToLower() == Path.GetFileName(ofd.FileName).ToLower())).Any())
                    {
                        MessageBox.Show("File already exist in the system. Cannot add again.");
                    }
                    else
                    {
                        // Stored with the full rate in Hz, not the kHz value shown.
                        SharedCompnentInfo.Instance.SaveUserReferenceFile(ofd.FileName, header.SampleRate);
                        if (_taskDescriptor.TaskType == TaskType.VQTT && _taskDescriptor.SelectedExternalDevice == ExternalDevice.NONE)
                        {
                            ReferenceFiles = SharedCompnentInfo.Instance.ReferenceFiles.Where(x => Path.GetFileName(x.SourceFileName) == ("narrowband_ref.wav")).ToList();
                        }
                        else
                        {
                            ReferenceFiles = SharedCompnentInfo.Instance.ReferenceFiles;
                        }
                        // Raised explicitly so the view re-reads the list even when the assignment
                        // above did not register as a change.
                        OnPropertyChanged(nameof(ReferenceFiles));
                    }
                }
                else
                {
                    MessageBox.Show("Supported Sample Rate - 8K or 16K or 48k");
                }
            }
            else
            {
                MessageBox.Show("Unable to import the reference file");
                LogTo.Error(header.Error);
            }
        }
        /// <summary>
        /// The logger name is the class name followed by a space.
        /// </summary>
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(AQTaskDescriptorViewModel).Name));
        /// <summary>
        /// Order matters here: AllReferenceFiles must be loaded before the list is filtered and
        /// before SetReferenceFileDropDown searches it. Selecting the stored file runs the rate
        /// check in SelectedReferenceFile, which can show a message box and can replace or clear
        /// the selection during construction. EndVM is created last, and Error reads it.
        /// </summary>
        public AQTaskDescriptorViewModel(AQTaskDescriptor taskDescriptor, bool showP863, bool showRefFile)
        {
            initialload = true;
            _taskDescriptor = taskDescriptor;
            ShowRefFile = showRefFile;

            AllReferenceFiles = SharedCompnentInfo.Instance.ReferenceFiles;
            if (taskDescriptor.TaskType == TaskType.VQTT && taskDescriptor.SelectedExternalDevice == ExternalDevice.NONE)
            {
                ReferenceFiles = AllReferenceFiles.Where(x => Path.GetFileName(x.SourceFileName) == ("narrowband_ref.wav")).ToList();
            }
            else
            {
                ReferenceFiles = AllReferenceFiles;
            }
            SetReferenceFileDropDown(_taskDescriptor.ReferenceFilePath);
            GetRefFileDetails();
            EndVM = new AQSessionEndViewModel(taskDescriptor);
            initialload = false;
        }


        /// <summary>
        /// Finds the file whose full path equals the given one, ignoring case. An empty path or no
        /// match leaves the selection untouched. The rate check may swap the assigned file for
        /// another one or for null, hence the second null test before reloading details from the
        /// file actually selected.
        /// </summary>
        private void SetReferenceFileDropDown(string sourcefile)
        {
            LogTo.Debug("Set the reference dropdown list");
            if (!string.IsNullOrEmpty(sourcefile))
            {
                var selectionAudiofile = AllReferenceFiles.Where(x => x.SourceFileName.ToLower() == sourcefile.ToLower()).FirstOrDefault();
                if (selectionAudiofile != null)
                {
                    SelectedReferenceFile = selectionAudiofile;
                    if (SelectedReferenceFile != null) { GetRefFileDetails(SelectedReferenceFile.SourceFileName); }
                }
            }
        }

        /// <summary>
        /// Passing true narrows the list to narrowband_ref.wav and selects its first entry through
        /// the rate check, which may end up null. Passing false restores the full list and keeps
        /// the current selection.
        /// </summary>
        public void ResetReferenceFile(bool loadnarrowbandref)
        {
            if (loadnarrowbandref)
            {
                ReferenceFiles = AllReferenceFiles.Where(x => Path.GetFileName(x.SourceFileName) == ("narrowband_ref.wav")).ToList();
                SelectedReferenceFile = ReferenceFiles.FirstOrDefault();
            }
            else { ReferenceFiles = AllReferenceFiles; }
        }

        public void RevertChanges() { }

        public void FixAssociations(uint logicalChannelIndex, System.Collections.Generic.Dictionary<uint, TaskDescriptor> taskDescriptorsByChannel) { }

        /// <summary>
        /// The ref task argument is not used; the changes go to EndVM.
        /// </summary>
        public void ApplyChanges(ref TaskDescriptor task)
        {
            ApplyChanges();
        }

        /// <summary>
        /// The session end's error (the cycle count), null when valid.
        /// </summary>
        public virtual string Error
        {
            get
            {
                return EndVM.Error;
            }
        }

        /// <summary>
        /// Per-property validation always reports no error; only Error carries a message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// When a path is given, the field is set directly, bypassing the ReferenceFilePath setter
        /// and its notification, and no existence check is made. Without a path, an empty or
        /// missing stored path ends the call. An invalid header is only logged, which leaves the
        /// previous details and descriptor path in place.
        /// </summary>
        void GetRefFileDetails(string sourcefile = "")
        {
            if (!string.IsNullOrEmpty(sourcefile))
            {
                _referenceFilePath = sourcefile;
            }
            else if ((string.IsNullOrEmpty(_referenceFilePath) || !File.Exists(_referenceFilePath)))
            {
                return;
            }
            WaveHeader header = new WaveHeader(_referenceFilePath);
            if (header.IsValid)
            {
                RefFileLengthSeconds = (float)Math.Round(header.LengthSeconds, 1);
                SampleRatekHz = header.SampleRate / 1000;
                CompressionCode = Enum.GetName(typeof(CompressionCode), header.Compression);
                _taskDescriptor.ReferenceFilePath = _referenceFilePath;
            }
            else { LogTo.Error(header.Error); }
        }

        /// <summary>
        /// Static check for callers outside the view model. A null or empty path passes silently,
        /// while an unreadable header is logged and then raised as ArgumentException.
        /// </summary>
        public static void ValidateRefFileDetails(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            WaveHeader header = new WaveHeader(path);
            if (!header.IsValid)
            {
                LogTo.Error(header.Error);
                throw new ArgumentException("Invalid audio file. Please select valid audio file.");
            }
        }

        public virtual void ApplyChanges()
        {
            EndVM.ApplyChanges();
        }

        public void Dispose()
        {
        }


    }
}
