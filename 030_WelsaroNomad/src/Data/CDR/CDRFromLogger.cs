/*
 * Rebuilds call records from a channel logger's device-state messages instead of a call server. It
 * scans the logged messages in order, treating each DIALING as the start of a call and a later
 * READY as its end. LocalCDRCall holds each call's start and its nullable end during the scan.
 * Only calls that have an end become CDRResultMessage entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.CDR
{
    public class CDRFromLogger
    {
        internal static IEnumerable<CDRResultMessage> GetCDRResults(TaskChannelLogger foreignLogger, uint foreignChannelIndex)
        {
            // Calls are appended in log order, so LastOrDefault inside the loop always returns the
            // newest call.
            var cdrCollection = new List<LocalCDRCall>();
            var results = new List<CDRResultMessage>();
            // Each DIALING state opens a new call. READY (the device back from a call) closes only the most recent call,
            // and only while it is still open, so repeated disconnects keep the first end time.
            foreach (var message in foreignLogger.Messages)
                {
                    if (message is CallControlDeviceStateMessage)
                    {
                        var deviceStateMessage = message as CallControlDeviceStateMessage;
                        if (deviceStateMessage.DeviceState == CallControlDeviceState.DIALING)
                            cdrCollection.Add(new LocalCDRCall(deviceStateMessage.Header.DateTime));
                        if (deviceStateMessage.DeviceState == CallControlDeviceState.READY)
                        {
                            var lastLocalCdr = cdrCollection.LastOrDefault();
                            if (lastLocalCdr != null)
                                if (lastLocalCdr.EndTimeUTC == null)
                                    lastLocalCdr.EndTimeUTC = deviceStateMessage.Header.DateTime;
                        }
                    }
                }
            

            // Null is returned only when no DIALING message was logged. If calls exist but none
            // was closed, the caller gets an empty list instead. For example, DIALING 10:00, READY
            // 10:05, READY 10:06, DIALING 10:10 gives two calls: 10:00–10:05 and one still open.
            // The result holds one message.
            if (cdrCollection.Count() <= 0)
                return null;

            if (cdrCollection.Count() > 0)
                foreach (var call in cdrCollection)
                {
                    // A call with no READY after its DIALING is dropped here.
                    if (call.EndTimeUTC != null)
                        results.Add(new CDRResultMessage(
                                    new MessageHeader(foreignChannelIndex,
                                      SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0),
                                      string.Empty,string.Empty, call.StartTimeUTC, call.EndTimeUTC.Value));
                }

            return results;
        }
    }
     


    /// <summary>
    /// A null EndTimeUTC marks a call that is still open. The one-argument constructor is the one
    /// the scan uses.
    /// </summary>
    public class LocalCDRCall
    {
            public LocalCDRCall(DateTime start)
            {
                this.StartTimeUTC = start;
                this.EndTimeUTC = null;
            }

            public LocalCDRCall(DateTime start, DateTime end)
            {
                StartTimeUTC = start;
                EndTimeUTC = end;
            }

            public DateTime StartTimeUTC
            {
                get;
                set;
            }

            public DateTime? EndTimeUTC
            {
                get;
                set;
            }

    }
}
