/*
 * Coordinates the audio quality chart tab. It owns a MOS view and a MOS PDF view per transfer
 * direction, one chart per logical channel, and an optional event log, and it shows one chart
 * group at a time. SelectedIndex picks the group and MosSelectedIndex picks the direction within
 * the MOS group; a group switch first turns all charts off, then activates the chosen ones. All
 * child view models are disposed together in OnDispose.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Miroria.Components.Shared;
using System;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class AudioQualityChartViewModel : ViewModelBase
    {
        /// <summary>
        /// A value of 0 shows downlink and any other value shows uplink. The switch is applied even
        /// when SelectedIndex is not 0.
        /// </summary>
        public int MosSelectedIndex
        {
            get { return mosSelectedIndex; }
            set
            {
                if (!SetProperty(ref mosSelectedIndex, value))
                    return;

                MosDownlink.SetActiveShow((mosSelectedIndex == 0));
                MosUplink.SetActiveShow((mosSelectedIndex != 0));
            }
        }

        /// <summary>
        /// Starts at 8, which matches no chart, so nothing is active until an index is chosen.
        /// </summary>
        int selectedIndex = 8;
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (!SetProperty(ref selectedIndex, value))
                    return;

                //First deactivate all
                MosDownlink.SetActiveShow(false);
                MosUplink.SetActiveShow(false);

                Array.ForEach(ChannelChartViewModels, (ChannelChartViewModel m) =>
                {
                    m?.SetActiveShow(false);
                });

                //Activate charts
                if (selectedIndex == 0)
                {
                    // Index 0 restores the MOS view for the direction held in MosSelectedIndex.
                    MosDownlink.SetActiveShow((mosSelectedIndex == 0));
                    MosUplink.SetActiveShow((mosSelectedIndex != 0));
                }
                else if (selectedIndex > 0 && selectedIndex < 7 && selectedIndex <= ChannelChartViewModels.Length)
                {
                    // Indices 1 to 6 map to channel slots 0 to 5; for example, 3 activates
                    // ChannelChartViewModels[2]. The length test guards against fewer channels,
                    // and 7 or above leaves everything off.
                    ChannelChartViewModels[selectedIndex - 1]?.SetActiveShow(true);
                }
            }
        }

        public ChannelChartViewModel[] ChannelChartViewModels { get => channelChartViewModels; private set => SetProperty(ref channelChartViewModels, value); }

        private int mosSelectedIndex;
        private ChannelChartViewModel[] channelChartViewModels;
        private EventLogViewModel eventLogViewModel;
        private MosChannelTransferDirectionViewModel mosUplink;
        private MosChannelTransferDirectionViewModel mosDownlink;
        private MosPDFTransferDirectionViewModel mosPDFUplink;
        private MosPDFTransferDirectionViewModel mosPDFDownlink;

        public EventLogViewModel EventLogViewModel { get => eventLogViewModel; private set => SetProperty(ref eventLogViewModel, value); }
        public MosChannelTransferDirectionViewModel MosUplink { get { return mosUplink; } private set { SetProperty(ref mosUplink, value); } }
        public MosChannelTransferDirectionViewModel MosDownlink { get { return mosDownlink; } private set { SetProperty(ref mosDownlink, value); } }
        public MosPDFTransferDirectionViewModel MosPDFUplink { get { return mosPDFUplink; } private set { SetProperty(ref mosPDFUplink, value); } }
        public MosPDFTransferDirectionViewModel MosPDFDownlink { get { return mosPDFDownlink; } private set { SetProperty(ref mosPDFDownlink, value); } }

        public AudioQualityChartViewModel(List<IAudioQualityChannelReduced> channels, AudioQualityTaskManager taskMgr,Dispatcher dispatcher)
        {
            // The array is sized by the shared channel count and indexed by each channel's
            // LogicalChannelIndex, so every index must be below ChannelCount. Absent channels
            // leave null slots, which SelectedIndex and OnDispose skip.
            ChannelChartViewModels = new ChannelChartViewModel[SharedCompnentInfo.Instance.ChannelCount];

            MosDownlink = new MosChannelTransferDirectionViewModel(channels, AudioTransferDirection.Downlink);
            MosUplink = new MosChannelTransferDirectionViewModel(channels, AudioTransferDirection.Uplink);

            foreach (var channel in channels)
            {
                ChannelChartViewModels[channel.LogicalChannelIndex] = new ChannelChartViewModel(channel,dispatcher);
            }

            MosPDFDownlink = new MosPDFTransferDirectionViewModel(channels, AudioTransferDirection.Downlink);
            MosPDFUplink = new MosPDFTransferDirectionViewModel(channels, AudioTransferDirection.Uplink);

            // The event log exists only when a task manager is given, hence the null-conditional
            // dispose.
            if(taskMgr != null)
            {
                EventLogViewModel = new EventLogViewModel(taskMgr, channels);
            }
        }

        protected override void OnDispose()
        {
            MosDownlink.Dispose();
            MosUplink.Dispose();

            foreach (ChannelChartViewModel channelChartViewModel in ChannelChartViewModels.Where(channelChartViewModel => channelChartViewModel != null))
                channelChartViewModel.Dispose();

            MosPDFDownlink.Dispose();
            MosPDFUplink.Dispose();

            EventLogViewModel?.Dispose();

            base.OnDispose();
        }

        /// <summary>
        /// Resets to the no-chart index 8 and refreshes both MOS bindings. If the index is already
        /// 8, SetProperty returns false and the charts are not deactivated again.
        /// </summary>
        public void SetTabIndex()
        {
            SelectedIndex = 8;
            MosDownlink.RefreshBindings(true);
            MosUplink.RefreshBindings(true);

        }

    }
}
