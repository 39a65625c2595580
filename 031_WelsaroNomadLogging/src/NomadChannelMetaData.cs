/*
 * Channel metadata converted to and from the name/value pairs stored in a log file's %CMD block.
 * The dictionary constructor sets each property whose key is present, with most key names taken
 * from Resources.LoggingStrings. GetLogFileMetaData produces the pairs that
 * ChannelNomadLogFile.OutputMetaData writes. Parse errors are swallowed: the constructor stops at
 * the first failing step and keeps whatever was set before it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Logging
{
    public class NomadChannelMetaData : ChannelMetaData
    {
        #region Constants

        /// <summary>
        /// Matches any character other than an ASCII letter, a digit or a hyphen.
        /// </summary>
        private const string NON_ALPHA_NUMERIC_REGEX_PATTERN = "[^a-zA-Z0-9-]";

        #endregion Constants

        public DTMFCallControlDescriptor CallControlInfo { get; set; }

        public NomadChannelMetaData(IDictionary<string, string> metaData)
            : this()
        {
            // One try covers every step, so a throwing step ends the constructor early and each
            // property after it keeps its default, with no error reported.
            try
            {
                ////////////////////
                // Base Class Props

                if (metaData.ContainsKey(Resources.LoggingStrings.SessionGuid))
                    this.SessionGuid = new Guid(metaData[Resources.LoggingStrings.SessionGuid]);

                if(metaData.ContainsKey(Resources.LoggingStrings.TaskGuid))
                    this.TaskGuid = new Guid(metaData[Resources.LoggingStrings.TaskGuid]);

                uint logicalChannelIndex;
                // Read without ContainsKey, so a missing channel index throws KeyNotFoundException
                // and leaves every later property unset; text that is present but not a valid uint
                // gives 0.
                uint.TryParse(metaData[Resources.LoggingStrings.ChannelIndex], out logicalChannelIndex);
                this.LogicalChannelIndex = logicalChannelIndex;

                if (metaData.ContainsKey(Resources.LoggingStrings.Make))
                    this.Make = metaData[Resources.LoggingStrings.Make];
                if (metaData.ContainsKey(Resources.LoggingStrings.Model))
                    this.Model = metaData[Resources.LoggingStrings.Model];
                if (metaData.ContainsKey(Resources.LoggingStrings.Role))
                    this.Role = metaData[Resources.LoggingStrings.Role];
                if (metaData.ContainsKey(Resources.LoggingStrings.Adapter))
                    this.Adapter = metaData[Resources.LoggingStrings.Adapter];
                if (metaData.ContainsKey(Resources.LoggingStrings.HardwareID))
                    this.HardwareID = metaData[Resources.LoggingStrings.HardwareID];
                if (metaData.ContainsKey("DeviceCode"))
                    this.DeviceCode = metaData["DeviceCode"];
                if (metaData.ContainsKey(Resources.LoggingStrings.NomadHWSerialNumber))
                    this.NomadHWSerialNumber = metaData[Resources.LoggingStrings.NomadHWSerialNumber];
                if (metaData.ContainsKey(Resources.LoggingStrings.NumberToDial))
                    this.NumberToDial = metaData[Resources.LoggingStrings.NumberToDial];

                if (metaData.ContainsKey(Resources.LoggingStrings.LastConnectedDeviceName))
                    this.ConnectedDeviceName = metaData[Resources.LoggingStrings.LastConnectedDeviceName];
                if (metaData.ContainsKey(Resources.LoggingStrings.LastConnectedDeviceADDR))
                    this.ConnectedDeviceID = metaData[Resources.LoggingStrings.LastConnectedDeviceADDR];

                if(metaData.ContainsKey(Resources.LoggingStrings.AudioInterface))
                    this.AudioInterface = (AudioInterface)Enum.Parse(typeof(AudioInterface), metaData[Resources.LoggingStrings.AudioInterface]);


                // Has its own try so the version never ends parsing: a missing key, unparseable
                // text such as "1.x", or an empty value all fall back to the running assembly's
                // version.
                try
                {
                    string appVersionString = metaData[Resources.LoggingStrings.AppVersion];
                    this.AppVersion = string.IsNullOrEmpty(appVersionString) ? Assembly.GetExecutingAssembly().GetName().Version : new Version(appVersionString);
                }
                catch (Exception)
                {
                    this.AppVersion = Assembly.GetExecutingAssembly().GetName().Version;
                }

                if (metaData.ContainsKey("InternetTimeSyncServer"))
                    this.InternetTimeSyncServer = metaData["InternetTimeSyncServer"];

                TimeSpan waitBeforeAnswer;
                // A missing key or text TimeSpan cannot parse leaves the property unchanged; the
                // form GetLogFileMetaData writes, such as "00:00:05", reads back.
                if (metaData.ContainsKey("BluetoothWaitBeforeAnswer") && TimeSpan.TryParse(metaData["BluetoothWaitBeforeAnswer"], out waitBeforeAnswer))
                    this.BluetoothWaitBeforeAnswer = waitBeforeAnswer;

                TimeSpan mobilieToMobileCallTimeTolerance;
                if (metaData.ContainsKey("MobileToMobileCallTimeTolerance") && TimeSpan.TryParse(metaData["MobileToMobileCallTimeTolerance"], out mobilieToMobileCallTimeTolerance))
                    this.MobileToMobileCallTimeTolerance = mobilieToMobileCallTimeTolerance;
            }
            catch (Exception)
            { }
        }

        public NomadChannelMetaData()
        { }

        public NomadChannelMetaData(uint logicalChannelIndex)
            : this()
        {
            this.LogicalChannelIndex = logicalChannelIndex;
        }

        public override Dictionary<string, string> GetLogFileMetaData()
        {
            // Values are written with ToString, so GUIDs, the channel index, the audio interface
            // name and the TimeSpans are in forms the dictionary constructor's parsing accepts.
            return new Dictionary<string, string>
                       {
                           {Resources.LoggingStrings.AppVersion, AppVersion.ToString()},
                           {Resources.LoggingStrings.SessionGuid, SessionGuid.ToString()},
                           {Resources.LoggingStrings.TaskGuid, TaskGuid.ToString()},
                           {Resources.LoggingStrings.ChannelIndex, LogicalChannelIndex.ToString() },
                           {Resources.LoggingStrings.Make, Make},
                           {Resources.LoggingStrings.Model, Model},
                           {Resources.LoggingStrings.Role, Role},
                           {"DeviceCode", DeviceCode},
                           {Resources.LoggingStrings.NumberToDial, NumberToDial},
                           {Resources.LoggingStrings.LastConnectedDeviceName, ConnectedDeviceName},
                           {Resources.LoggingStrings.LastConnectedDeviceADDR, ConnectedDeviceID},
                           {Resources.LoggingStrings.NomadHWSerialNumber, NomadHWSerialNumber},
                           {Resources.LoggingStrings.Adapter, Adapter},
                           {Resources.LoggingStrings.HardwareID, HardwareID},
                           {Resources.LoggingStrings.AudioInterface, AudioInterface.ToString() },
                           {"InternetTimeSyncServer", InternetTimeSyncServer},
                           {"BluetoothWaitBeforeAnswer", BluetoothWaitBeforeAnswer.ToString()},
                           {"MobileToMobileCallTimeTolerance", MobileToMobileCallTimeTolerance.ToString()},
                           {"UxDeviceCode", UxDeviceCode},
                           {"UxHardwareId", UxHardwareId},
                           {"UxModel", UxModel},
                           {"UxRole", UxRole},
                           {"UxMake", UxMake}
                       };
        }

        #region Helper Methods

        private static string RemoveNonAlphaNumericCharacters(string inputString)
        {
            // Regex.CacheSize is static, so setting it to 0 turns off the static Regex cache for
            // the whole process, not just this call.
            Regex.CacheSize = 0;

            // Example: "AB_12 c-3" becomes "AB12c-3", since only the underscore and the space
            // match the pattern.
            return Regex.Replace(inputString,
                                 NON_ALPHA_NUMERIC_REGEX_PATTERN,
                                 string.Empty);
        }

        #endregion Helper Methods
    }
}
