/*
 * Read-only wrapper around one file path that exposes its file name and containing folder for list
 * display.
 */
using Welsaro.Components.MVVM;
using System.IO;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class FileViewModel : ViewModelBase
	{
		private string _filePath;

		public FileViewModel(string filePath)
		{
			_filePath = filePath;
		}

		public string FilePath
		{
			get
			{
				return _filePath;
			}
		}

		public string FileName
		{
			get
			{
				return Path.GetFileName(_filePath);
			}
		}

		public string Directory
		{
			get
			{
				return Path.GetDirectoryName(_filePath);
			}
		}
	}
}
