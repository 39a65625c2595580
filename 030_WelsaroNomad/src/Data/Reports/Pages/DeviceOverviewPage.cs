/*
 * Fills the Device Overview worksheet with one column per channel: make, model, role, hardware ID,
 * adapter, dial numbers and input and output levels, each on a fixed row from 10 to 18. Each
 * channel index is mapped to a slot in CHANNEL_COLUMN_INDEX_LOOKUP; channels 0 to 5 are used
 * directly and higher ones are shifted down by the shared report offset. Levels for remote and
 * local external devices come from values stored on the channel, and for any other device they
 * come from the latest MOS summary message in each audio direction.
 */
using Welsaro.Components.Messages;
using SpreadsheetGear;
using System.Linq;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    public class DeviceOverviewPage : NomadReportPageBase
    {
        /// <summary>
        /// Row numbers, counted from the sheet's top-left cell, for each per-channel field.
        /// </summary>
        internal const int DEVICE_MAKE_ROW_INDEX = 10;
        internal const int DEVICE_MODEL_ROW_INDEX = 11;
        internal const int DEVICE_ROLE_ROW_INDEX = 12;
        internal const int DEVICE_HARDWAREID_ROW_INDEX = 13;
        internal const int DEVICE_ADAPTER_ROW_INDEX = 14;
        internal const int NUMBER_TO_DIAL_ROW_INDEX = 15;
        internal const int NUMBER_DIAL_FROM_ROW_INDEX = 16;
        internal const int INPUT_LEVEL = 17;
        internal const int OUTPUT_LEVEL = 18;

        private const int remoteIndex = 13;

        /// <summary>
        /// Twelve slots: slots 0 to 5 map to columns 2 to 7 and slots 6 to 11 map to columns 13 to
        /// 18.
        /// </summary>
        private static readonly int[] CHANNEL_COLUMN_INDEX_LOOKUP = new[] { 2, 3, 4, 5, 6, 7, 13, 14, 15, 16, 17, 18 };

        public DeviceOverviewPage(NomadReport report, bool useLocalTime) : base(report, useLocalTime)
        {
            PageName = "Device Overview";
            ChannelColumnIndexLookup = CHANNEL_COLUMN_INDEX_LOOKUP;                 
        }

        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[PageName];
            var initialRange = worksheet.Cells[0, 0];

            // Subtracting 6 makes the channel at ChannelReportOffsetIndex land on slot 6; an
            // offset index of 16 gives an offset of 10, so channel 16 maps to slot 6 and column
            // 13, and channel 17 maps to slot 7 and column 14.
            uint offset = SharedCompnentInfo.Instance.ChannelReportOffsetIndex - 6u;

            foreach (var channel in Report.Channels)
            {
                uint channelIndex = (channel.ChannelIndex < 6) ? channel.ChannelIndex : channel.ChannelIndex - offset;
                // The slot must be below 12, the length of the lookup table.
                int columnIndex = ChannelColumnIndexLookup[channelIndex];
                initialRange[DEVICE_MAKE_ROW_INDEX, columnIndex].Value = channel.Make;
                initialRange[DEVICE_MODEL_ROW_INDEX, columnIndex].Value = channel.Model;
                initialRange[DEVICE_ROLE_ROW_INDEX, columnIndex].Value = channel.Role; 
                initialRange[DEVICE_HARDWAREID_ROW_INDEX, columnIndex].Value = channel.HardwareID; 
                initialRange[DEVICE_ADAPTER_ROW_INDEX, columnIndex].Value = channel.Adapter; 
                initialRange[NUMBER_TO_DIAL_ROW_INDEX, columnIndex].Value = channel.NumberToDial;
                initialRange[NUMBER_DIAL_FROM_ROW_INDEX, columnIndex].Value = channel.NumberDialingFrom;

                // An exception from the level lookup is swallowed, and the two level cells for
                // that channel are left unwritten.
                try
                {
                    string[] inputOutput = new string[2];
                    // Remote and local external devices both use the levels stored on the channel;
                    // only other devices take their levels from messages.
                    if ((channel.ExternalDevice == "RemoteMobile") || (channel.ExternalDevice == "RemoteBase"))
                    {
                        inputOutput = PopulateInputOutputLevelRemote(channel);
                    }
                    else if ((channel.ExternalDevice == "LocalMobile") || (channel.ExternalDevice == "LocalBase"))
                    {
                        inputOutput = PopulateInputOutputLevelRemote(channel); 
                    }
                    else
                    {
                        inputOutput = PopulateInputOutputLevel(channel);                        
                    }
                    initialRange[INPUT_LEVEL, columnIndex].Value = inputOutput[0];
                    initialRange[OUTPUT_LEVEL, columnIndex].Value = inputOutput[1];                    
                }
                catch 
                {}                                
            }

            return true;
        }

        private string[] PopulateInputOutputLevel(NomadReportChannel channel)
        {            
            string[] inputOutput = new string[2];
            // The 'is' test matches MOSSummaryResultBaseMessage and any type derived from it.
            var messages = from m in channel.MessageList where m is MOSSummaryResultBaseMessage select m;
            if (messages.Count() > 0)
            {
                // Ordering by TimeStampUTC makes LastOrDefault return the most recent message for
                // each direction.
                var orderedMessages = from m in messages.Cast<MOSSummaryResultBaseMessage>() orderby m.TimeStampUTC select m;
                if (orderedMessages.Count() > 0)
                {
                    try
                    {
                        var message = orderedMessages.LastOrDefault(m => m.TransferDirection == AudioTransferDirection.Downlink);
                        if (message != null)
                        {
                            // The downlink level goes to the input entry and the uplink level to
                            // the output entry; a direction with no message leaves its entry null,
                            // as does a channel with no summary messages.
                            inputOutput[0] = message.HardwareAudioLevel.ToString();
                        }
                    }
                    catch (System.Exception)
                    {
                        inputOutput[0] = "";
                    }
                    try
                    {
                        var message = orderedMessages.LastOrDefault(m => m.TransferDirection == AudioTransferDirection.Uplink);
                        if (message != null)
                        {
                            inputOutput[1] = message.HardwareAudioLevel.ToString();
                        }
                    }
                    catch (System.Exception)
                    {
                        inputOutput[1] = "";
                    }
                }
            }

            return inputOutput;
        }

        private string[] PopulateInputOutputLevelRemote(NomadReportChannel channel)
        {            
            // Levels are copied straight from the channel, whatever messages it holds.
            string[] inputOutput = new string[2];

            inputOutput[0] = channel.InputLevel.ToString();
            inputOutput[1] = channel.OutputLevel.ToString();

            return inputOutput;
        }
    }
}
