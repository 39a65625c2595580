/*
 * Run page for a new batch. It drives the processor's first channel and asks once for an output
 * text file before starting; pressing the button again while running stops the run. When the batch
 * completes, the base class moves on to the results page, which receives the stored result.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.BatchScoring.Core;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class BatchRunViewModel : RunPageViewModelBase
	{
		public BatchRunViewModel(BatchProcessConfig config)
			: base(config, "Scoring Files")
		{
			// Only channel 0 is shown, and StartProcessor(string) writes the output name to that
			// same channel.
			ChannelVM = new BatchChannelRunViewModel(this.Processor.Channels[0]);
		}

		public BatchChannelRunViewModel ChannelVM { get; private set; }

		public override void StartStop()
		{
			if(Processor.IsRunning)
			{
				Processor.Stop();
				return;
			}

			// The chosen name is stored in Config, so later starts reuse it without asking again.
			if(String.IsNullOrEmpty(Config.OutputFileName))
			{
				SaveFileDialog dialog = new SaveFileDialog
				{
					AddExtension = true,
					CheckPathExists = true,
					DefaultExt = ".txt",
					OverwritePrompt = true,
					RestoreDirectory = true,
					Filter = "Text Files (*.txt) | *.txt"
				};
				// ShowDialog returns a nullable bool; cancelling gives false and aborts the start.
				if(!dialog.ShowDialog().Value)
					return;
				Config.OutputFileName = dialog.FileName;
			}
			DisplayName = "Scoring Files to " + Config.OutputFileName;

			StartProcessor(Config.OutputFileName);
		}

		public override PageViewModelBase GetNextPage()
		{
			return new BatchResultsViewModel(Config, Result);
		}

		public override PageViewModelBase GetPreviousPage()
		{
			return new BatchConfigViewModel(Config);

		}

		public BatchResult GetResult()
		{
			return Result;
		}
	}
}
