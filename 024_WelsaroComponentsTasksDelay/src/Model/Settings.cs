/*
 * Keeps delay-task settings as indented XML in delaysettings.xml beside the executing assembly,
 * using XmlSerializer over the public properties. Load returns defaults when the file is absent or
 * cannot be deserialized, and Save overwrites the file with the current values.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.Delay.Model
{
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// Directory of the executing assembly with a trailing backslash, so the file name can be
        /// appended directly.
        /// </summary>
        internal static string SETTINGS_DIRECTORY = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";
        private const string SETTINGS_FILE_NAME = "delaysettings.xml";

        public int SourceIndex { get; set; }
        public int SourceLevel { get; set; }
        public int RecordIndex { get; set; }
        public int RecordLevel { get; set; }
        public int CycleCount { get; set; }
        public int SampleSpacing { get; set; }
        public int SampleCount { get; set; }
        public double EdgeThreshold { get; set; }
        public double WindowThreshold { get; set; }
        public DelayMeasurementMethod Method { get; set; }

        /// <summary>
        /// A file that is read successfully is returned as it is, without defaults; any property
        /// absent from the XML keeps its type default, such as 0 for an int.
        /// </summary>
        public static Settings Load()
        {
            Settings settings = new Settings();
            if (File.Exists(SETTINGS_DIRECTORY + SETTINGS_FILE_NAME))
            {
                try
                {
                    XmlSerializer serializer = GetSerializer();
                    using (FileStream fs = File.Open(SETTINGS_DIRECTORY + SETTINGS_FILE_NAME, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        settings = (Settings)serializer.Deserialize(fs);
                    }
                }
                catch
                {
                    // Deserialize threw before the assignment, so settings is still the fresh
                    // instance, and it receives the defaults.
                    LoadDefaults(settings);
                }
            }
            else
            {
                LoadDefaults(settings);
            }

            return settings;
        }

        /// <summary>
        /// Exceptions from creating or writing the file are not caught here and reach the caller.
        /// </summary>
        public void Save()
        {
            XmlSerializer serializer = GetSerializer();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(SETTINGS_DIRECTORY + SETTINGS_FILE_NAME, settings))
            {
                serializer.Serialize(writer, this);
            }
        }

        private static void LoadDefaults(Settings settings)
        {
            // All ten properties get a value, so a settings object loaded on a default path has no
            // property left at zero.
            settings.CycleCount = 25;
            settings.EdgeThreshold = 2;
            settings.Method = DelayMeasurementMethod.SLIDING_WINDOW;
            settings.RecordIndex = 1;
            settings.RecordLevel = 180;
            settings.SampleCount = 5;
            settings.SampleSpacing = 1000;
            settings.SourceIndex = 0;
            settings.SourceLevel = 220;
            settings.WindowThreshold = 0.015;
        }

        private static XmlSerializer GetSerializer()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Settings));
            return serializer;
        }
    }
}
