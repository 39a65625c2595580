/*
 * Round-trips each message type through GetString(true) and MessageFactory.CreateMessage, then
 * checks a few fields after parsing. It also checks what the factory does with a line that is too
 * short or has an unknown type. All the messages share one header.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.Messages;
using Xunit;

namespace Welsaro.Tests.Messages
{
    public class MessagesTests
    {
        /// <summary>
        /// The last argument, 7, is the TaskID checked at the end of the round-trip test.
        /// </summary>
        private static MessageHeader Header() =>
            new MessageHeader(2, new DateTime(2021, 3, 15, 14, 5, 9, 123), true, 51.5, -0.25, 7);

        [Fact]
        public void NewMessagesSurviveGetStringAndMessageFactory()
        {
            var time = new DateTime(2021, 3, 15, 14, 5, 1, 250);
            // The float values are halves, quarters and eighths, which binary holds exactly, so
            // values round-tripped through text can be compared with plain equality.
            var p862Detail = new P862DetailResultMessage(Header(), 4, time, AudioTransferDirection.Uplink,
                1.5f, 2.5f, 3.5f, 4.5f, 5.5f, 6.5f, 7.5f, 8.5f, 9.5f, 10.5f, 11.5f, 12.5f, 13.5f,
                14.5f, 15.5f, 16.5f, 17.5f, 18.5f, -4.25f, 20.5f, 21.5f, 22.5f, 23.5f, 24.5f, 3.75f, 3.25f,
                30, @"C:\rec\deg.wav", AudioClassification.Shifted, 0.125);
            var p863Detail = new P863DetailResultMessage(Header())
            {
                CycleNumber = 5, TimeStampUTC = time, TransferDirection = AudioTransferDirection.Downlink,
                Score = 4.125f, AttenuationdB = -6.5f, FileName = "deg.wav", Classification = AudioClassification.Silence,
                DegLeveldBov = -26.5f, MaxDelayMS = 120.25f, Mode = 2, ResamplingApplied = 1, SampleRateHz = 48000,
                SWBLevelAlignment = true, WidebandRatio = 0.5
            };
            var messages = new List<IMessage>
            {
                new P862SummaryResultMessage(Header(), 4, time, AudioTransferDirection.Uplink, 3.25f, -4.25f, 30,
                    @"C:\rec\deg.wav", AudioClassification.Shifted, 0.125),
                new P863SummaryResultMessage(Header(), 5, time, AudioTransferDirection.Downlink, 4.125f, -6.5f, 31,
                    "deg.wav", AudioClassification.Error, 0.5),
                p862Detail,
                p863Detail,
                new RemoteDeviceSignalMessage(Header(), 4),
                new RemoteDeviceBatteryMessage(Header(), 85),
                new RemoteDeviceServiceMessage(Header(), true),
                new RemoteDeviceRoamMessage(Header(), true),
                new NetworkOperatorMessage(Header(), 0, (int)AccessTechnology.UTRAN, "Acme")
            };

            // Getting the same type back and an identical string after parsing and formatting
            // again shows that no field is lost or reformatted along the way.
            foreach (var message in messages)
            {
                var line = message.GetString(true);
                var read = MessageFactory.CreateMessage(line);

                Assert.IsType(message.GetType(), read);
                Assert.Equal(line, read.GetString(true));
            }

            // String equality alone can't show that a value lands in the right property, so a few
            // are read back by name. -4.25 and 3.75 each appear once among the floats, so any
            // mix-up would show.
            var p862Read = (P862DetailResultMessage)MessageFactory.CreateMessage(p862Detail.GetString(true));
            Assert.Equal(-4.25f, p862Read.InsertionGain);
            Assert.Equal(3.75f, p862Read.PESQ_P862_X);
            Assert.Equal(time, p862Read.TimeStampUTC);
            var p863Read = (P863DetailResultMessage)MessageFactory.CreateMessage(p863Detail.GetString(true));
            Assert.Equal(-6.5f, p863Read.AttenuationdB);
            Assert.Equal(48000u, p863Read.SampleRateHz);
            Assert.True(p863Read.SWBLevelAlignment);
            Assert.Equal(85, ((RemoteDeviceBatteryMessage)MessageFactory.CreateMessage(messages[5].GetString(true))).BatteryLevel);
            // AccessTechnology goes in as an int and is expected back as the enum value.
            Assert.Equal(AccessTechnology.UTRAN, ((NetworkOperatorMessage)MessageFactory.CreateMessage(messages[8].GetString(true))).AccessTechnology);
            Assert.Equal(7u, Header().TaskID);
        }

        [Fact]
        public void FactoryGivesNullForShortLinesAndThrowsForUnknownTypes()
        {
            // A line holding only the six header fields, in the order the MessageHeader
            // constructor takes them, gives null. An unknown type name in the seventh field throws
            // ArgumentException.
            Assert.Null(MessageFactory.CreateMessage("2,03/15/2021 14:05:09:123,True,51.5,-0.25,7"));
            Assert.Throws<ArgumentException>(() =>
                MessageFactory.CreateMessage("2,03/15/2021 14:05:09:123,True,51.5,-0.25,7,NO_SUCH_TYPE,1"));
        }
    }
}
