/*
 * Shared behaviour of pages that run a batch. It creates a BatchProcessor from the config and
 * exposes a start/stop command whose label switches between start and stop. Starting a run
 * disables going back. When the processor reports the batch complete, the page stores the result,
 * enables Next and raises a next-page request so the host moves on by itself.
 */
using System.Windows.Input;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.BatchScoring.Core;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public abstract class RunPageViewModelBase : PageViewModelBase
	{
		#region Public Properties

		protected BatchProcessor Processor { get; set; }
		protected BatchResult Result { get; set; }
		public bool IsRunning
		{
			get
			{
				if(Processor == null)
					return false;
				return Processor.IsRunning;
			}
		}

		#endregion

		#region Commands

		public ICommand StartStopCommand { get; private set; }

		public abstract void StartStop();

		private string _buttonContent;
		public string ButtonContent
		{
			get
			{
				return _buttonContent;
			}
			set
			{
				_buttonContent = value;
				OnPropertyChanged("ButtonContent");
			}
		}

		#endregion

		#region Abstract Members

		public abstract override PageViewModelBase GetNextPage();
		public abstract override PageViewModelBase GetPreviousPage();

		#endregion

		#region Constructor

		protected RunPageViewModelBase(BatchProcessConfig config, string displayName)
			: base(config, displayName)
		{
			ButtonContent = "Start Scoring";
			// Created in the base constructor, so Processor and its Channels already exist when
			// subclass constructors run and use them.
			Processor = new BatchProcessor(Config);
			Processor.BatchComplete += OnBatchComplete;
			CanGetNextPage = false;
			CanGetPreviousPage = true;
			StartStopCommand = new RelayCommand(delegate { StartStop(); });
		}

		#endregion

		#region Public/Protected Methods

		protected void StartProcessor(string outputFilePath)
		{
			// Only the first channel receives the output name, so this overload suits
			// single-channel runs.
			Processor.Channels[0].OutputFileName = outputFilePath;
			StartProcessor();
		}

		protected void StartProcessor()
		{
			ButtonContent = "Stop Scoring";
			CanGetPreviousPage = false;
			Processor.Start();
		}

		public void StopSession()
		{
			Processor.Stop();
		}

		#endregion

		#region Event Handlers

		private void OnBatchComplete(object sender, GenericEventArgs<BatchResult> e)
		{
			// Both flags and Result are set before the request, because the host refuses to move
			// unless Next is enabled and the next page is built from Result.
			CanGetNextPage = true;
			ButtonContent = "Start Scoring";
			Result = e.ArgValue;
			OnRequestNextPage();
		}

		#endregion
	}
}
