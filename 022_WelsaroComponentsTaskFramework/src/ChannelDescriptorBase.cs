/*
 * Groups what one logical channel needs: an audio channel, a GPS provider, its index, its
 * ChannelMetaData and a task descriptor. Every setter goes through ObservableObject.SetProperty.
 * The class is abstract, so only derived types can be created.
 */
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.GPS;
using Welsaro.Components.TaskFramework.Devices;
using Tasks = Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.TaskFramework
{
	public abstract class ChannelDescriptorBase : ObservableObject
	{
		#region Members

		private IAudioChannel audioChannel;
		public IAudioChannel AudioChannel
		{
			get { return this.audioChannel; }
			set { SetProperty(ref this.audioChannel, value); }
		}

		private IGPSProvider gPSProvider;
		public IGPSProvider GPSProvider
		{
			get { return this.gPSProvider; }
			set { SetProperty(ref this.gPSProvider, value); }
		}

		/// <summary>
		/// This index is stored apart from MetaData.LogicalChannelIndex, and nothing here keeps the
		/// two equal.
		/// </summary>
		private uint logicalChannelIndex;
		public uint LogicalChannelIndex
		{
			get { return this.logicalChannelIndex; }
			set { SetProperty(ref this.logicalChannelIndex, value); }
		}

		private ChannelMetaData metaData;
		public ChannelMetaData MetaData
		{
			get { return this.metaData; }
			set { SetProperty(ref this.metaData, value); }
		}

		private Tasks.TaskDescriptor taskDescriptor;
		public Tasks.TaskDescriptor TaskDescriptor
		{
			get { return taskDescriptor; }
			set { SetProperty(ref taskDescriptor, value); }
		}
		#endregion
	}
}
