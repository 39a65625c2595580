/*
 * First wizard page for a new batch. The user picks a reference WAV file and a list of degraded
 * WAV files, then chooses a scoring model and sample rate from options limited by the config's
 * allow flags. The file list, option lists and commands are built in OnPageDisplayed, so the page
 * is only usable after that call. Each edit re-runs validation through Error to set
 * CanGetNextPage, and this validation also updates the status text and color. Leaving the page
 * copies the choices back into the shared BatchProcessConfig.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.BatchScoring.Core;
using Welsaro.Components.Scoring;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class BatchConfigViewModel : PageViewModelBase
	{
		#region Fields

		/// <summary>
		/// Same object as the base Config; ApplyChanges writes into it.
		/// </summary>
		private BatchProcessConfig _config;
		private string _refFilePath;
		private FileViewModel _selectedFile;
		private OptionViewModel<ScoreOption> _selectedScoreOption;
		private OptionViewModel<ScoringSampleRate> _selectedSampleRateOption;
		private string _status;
		private Brush _statusColor;

		#endregion

		#region Public Properties

		public Brush StatusColor
		{
			get
			{
				return _statusColor;
			}
			set
			{
				_statusColor = value;
				OnPropertyChanged("StatusColor");
			}
		}

		public string Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
				OnPropertyChanged("Status");
			}
		}

		public FileViewModel SelectedFile
		{
			get
			{
				return _selectedFile;
			}
			set
			{
				_selectedFile = value;
				OnPropertyChanged("SelectedFile");
			}
		}

		public string RefFilePath
		{
			get
			{
				return _refFilePath;
			}
			set
			{
				_refFilePath = value;
				OnPropertyChanged("RefFilePath");
			}
		}

		public ObservableCollection<FileViewModel> DegradedFiles { get; private set; }
		public ObservableCollection<OptionViewModel<ScoreOption>> ScoreOptions { get; private set; }

		public OptionViewModel<ScoreOption> SelectedScoreOption
		{
			get
			{
				return _selectedScoreOption;
			}
			set
			{
				_selectedScoreOption = value;
				OnPropertyChanged("SelectedScoreOption");
			}
		}

		public ObservableCollection<OptionViewModel<ScoringSampleRate>> SampleRateOptions { get; private set; }

		public OptionViewModel<ScoringSampleRate> SelectedSampleRateOption
		{
			get
			{
				return _selectedSampleRateOption;
			}
			set
			{
				_selectedSampleRateOption = value;
				OnPropertyChanged("SelectedSampleRateOption");
			}
		}

		#endregion

		#region Commands

		public ICommand SelectRefFileCommand { get; private set; }
		public ICommand AddDirectoryCommand { get; private set; }
		public ICommand AddFilesCommand { get; private set; }
		public ICommand RemoveSelectedCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		private void BrowseForRefFile()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "WAV Files (*.wav) | *.wav";
			dialog.Multiselect = false;
			dialog.RestoreDirectory = true;
			dialog.AutoUpgradeEnabled = true;
			// Cancelling leaves the current reference path unchanged.
			if(dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			RefFilePath = dialog.FileName;
			// Reading Error runs the indexer, which also refreshes Status and StatusColor as a
			// side effect.
			CanGetNextPage = string.IsNullOrEmpty(Error);
		}

		private void AddDirectory()
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			if(dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			DirectoryInfo dir = new DirectoryInfo(dialog.SelectedPath);
			if(!dir.Exists)
				return;
			// Subfolders are searched too. Files already in the list are added again, so the same
			// path can appear twice.
			FileInfo[] files = dir.GetFiles("*.wav", SearchOption.AllDirectories);
			foreach(FileInfo file in files)
				DegradedFiles.Add(new FileViewModel(file.FullName));
			CanGetNextPage = string.IsNullOrEmpty(Error);
			// The count covers every file found, so an empty folder reports zero.
			System.Windows.Forms.MessageBox.Show(string.Format("Added {0} files", files.Length), "Success", MessageBoxButtons.OK);
		}

		private void AddFiles()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "WAV Files (*.wav) | *.wav";
			dialog.Multiselect = true;
			dialog.RestoreDirectory = true;
			dialog.AutoUpgradeEnabled = true;
			if(dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			foreach(string file in dialog.FileNames)
				DegradedFiles.Add(new FileViewModel(file));
			CanGetNextPage = string.IsNullOrEmpty(Error);
		}

		private void RemoveSelected()
		{
			if(!CanRemoveSelected())
				return;
			// Remove takes out only the first matching entry when a path is listed more than once.
			if(DegradedFiles.Contains(SelectedFile))
				DegradedFiles.Remove(SelectedFile);
			CanGetNextPage = string.IsNullOrEmpty(Error);
		}

		private bool CanRemoveSelected()
		{
			return SelectedFile != null;
		}

		private void Close()
		{
			base.OnRequestClose();
		}

		#endregion

		#region Constructor

		public BatchConfigViewModel(BatchProcessConfig config)
			: base(config, "Batch Configuration")
		{
			_config = config;
			RefFilePath = config.ReferenceFileName;
			StatusColor = Brushes.Black;
			CanGetPreviousPage = false;
			// Next stays disabled until an edit passes validation. The lists and commands do not
			// exist until OnPageDisplayed runs.
			CanGetNextPage = false;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Assumes OnPageDisplayed has run, since both selected options are null before then. The
		/// config's degraded list is replaced wholesale, so entries removed on this page disappear
		/// from it.
		/// </summary>
		public override void ApplyChanges()
		{
			_config.ReferenceFileName = RefFilePath;
			_config.ScoreModel = SelectedScoreOption.GetValue();
			_config.SampleRate = SelectedSampleRateOption.GetValue();
			_config.DegradedFiles.Clear();
			foreach(FileViewModel file in DegradedFiles)
				_config.DegradedFiles.Add(file.FilePath);
		}

		private void CreateCommands()
		{
			SelectRefFileCommand = new RelayCommand(delegate { BrowseForRefFile(); });
			AddFilesCommand = new RelayCommand(delegate { AddFiles(); });
			RemoveSelectedCommand = new RelayCommand(delegate { RemoveSelected(); }, delegate { return CanRemoveSelected(); });
			CancelCommand = new RelayCommand(delegate { Close(); });
			AddDirectoryCommand = new RelayCommand(delegate { AddDirectory(); });
		}

		private void CreateDegradedFiles()
		{
			DegradedFiles = new ObservableCollection<FileViewModel>();
			foreach(string file in _config.DegradedFiles)
				DegradedFiles.Add(new FileViewModel(file));
		}

		private void CreateScoreOptions()
		{
			ScoreOptions = new ObservableCollection<OptionViewModel<ScoreOption>>();
			// The order of these checks sets the default, because the first allowed model is
			// selected. With no flag set the list is empty, and indexing [0] throws
			// ArgumentOutOfRangeException.
			if(Config.AllowP862)
				ScoreOptions.Add(new OptionViewModel<ScoreOption>("PESQ", ScoreOption.P862));
			if(Config.AllowP863)
				ScoreOptions.Add(new OptionViewModel<ScoreOption>("POLQA", ScoreOption.P863));
			if (Config.AllowP863V3)
				ScoreOptions.Add(new OptionViewModel<ScoreOption>("POLQAV3", ScoreOption.P863V3));
			SelectedScoreOption = ScoreOptions[0];
		}

		private void CreateSampleRateOptions()
		{
			SampleRateOptions = new ObservableCollection<OptionViewModel<ScoringSampleRate>>();
			SampleRateOptions.Add(new OptionViewModel<ScoringSampleRate>("Narrowband", ScoringSampleRate.Narrowband));
			if(Config.AllowP863)
				SampleRateOptions.Add(new OptionViewModel<ScoringSampleRate>("Wideband", ScoringSampleRate.Wideband));
			foreach(OptionViewModel<ScoringSampleRate> rate in SampleRateOptions)
			{
				// Routes each option's IsSelected change to rate_PropertyChanged, which makes that
				// option the selected one.
				rate.PropertyChanged += rate_PropertyChanged;
				rate.IsEnabled = true;
			}

			//POLQA scoring supports NB and WB, but PESQ only supports NB.
			if(Config.AllowP863)
				SelectedSampleRateOption = SampleRateOptions[1];
			else
				SelectedSampleRateOption = SampleRateOptions[0];

			// Marks the chosen default so the bound control shows it as selected.
			_selectedSampleRateOption.IsSelected = true;
		}

		private void rate_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OptionViewModel<ScoringSampleRate> rate = sender as OptionViewModel<ScoringSampleRate>;
			if(rate == null)
				return;
			// Deselection events are ignored, so only the option that became selected takes over.
			if(rate.IsSelected)
				SelectedSampleRateOption = rate;
		}


		public override void OnPageLeave()
		{
			ApplyChanges();
		}

		public override void OnPageDisplayed()
		{
			// Everything is rebuilt on every display. Returning to this page reloads files from
			// the config and resets the model and sample-rate choices to their defaults.
			CreateDegradedFiles();
			CreateScoreOptions();
			CreateSampleRateOptions();
			CreateCommands();
		}

		public override PageViewModelBase GetNextPage()
		{
			// Built from the shared Config, which OnPageLeave has already filled before the host
			// calls this.
			return new BatchRunViewModel(Config);
		}

		public override PageViewModelBase GetPreviousPage()
		{
			return null;
		}

		#endregion

		#region IDataErrorInfo

		public override string Error
		{
			get
			{
				// Checks the reference file first and checks the degraded list only when the
				// reference file is valid, so at most one message is returned. For example, an
				// empty path and an empty list yield "Must specify reference file".
				return this["RefFilePath"] ?? this["DegradedFiles"];
			}
		}

		public override string this[string columnName]
		{
			get
			{
				string msg = null;
				switch(columnName)
				{
				case "DegradedFiles":
					msg = ValidateDegradedFiles();
					break;
				case "RefFilePath":
					msg = ValidateReferenceFile();
					break;
				}
				// Each validation read overwrites the status line. With no error it shows the file
				// count, for example "3 files in batch".
				StatusColor = string.IsNullOrEmpty(msg) ? Brushes.Black : Brushes.DarkRed;
				Status = msg ?? string.Format("{0} files in batch", DegradedFiles.Count);
				return msg;
			}
		}

		private string ValidateReferenceFile()
		{
			if(string.IsNullOrEmpty(RefFilePath))
				return "Must specify reference file";
			return null;
		}

		private string ValidateDegradedFiles()
		{
			if(DegradedFiles.Count <= 0)
				return "Must specify at least one degraded file";
			return null;
		}

		#endregion
	}
}
