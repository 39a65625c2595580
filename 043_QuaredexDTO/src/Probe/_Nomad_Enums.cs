/*
 * Defines the option sets for Nomad probe settings such as interface, Bluetooth, dialling,
 * sampling and scoring. Most of them carry StringEnumConverter, so Json.NET writes and reads them
 * by member name, and renaming a member changes the JSON text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quaredex.DTO.Probe
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InterfaceType
    {
        HFP1_5,
        HFP1_6
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum BluetoothVersion
    {
        V1_5,
        V1_6
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum BluetoothScoVersion
    {
        All,
        One,
        Two,
        Three,
        Four
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum NomadDeviceType
    {
        AudioCable,
        Bluetooth
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum AnswerType
    {
        CallServer,
        AnotherDevice
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DialType
    {
        AudioServer,
        PhoneNumber,
        AnotherDevice
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum NomadDeviceConnectionType
    {
        AudioCable,
        Bluetooth,
        EngineerSelected,
        Tethered
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum BandSetting
    {
        Narrowband,
        Wideband
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SamplingRate
    {
        Khz8,
        Khz16,
        Khz48,
        EngineerSelected
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum MeasurementMethod
    {
        Sliding_Window,
        Filtered_Sliding_Window
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ScoringMethod
    {
        Pesq,
        Polqa
    }

    /// <summary>
    /// This enum has no converter attribute, so unless the serializer is set up otherwise, Json.NET
    /// writes it as its integer, 0 or 1, and reordering the members changes stored values.
    /// </summary>
    public enum NomadTimeSyncSource
    {
        InternetTimeServer,
        Gps
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum NetworkAccessDirection
    {
        Dial,
        Answer
    }

    /// <summary>
    /// Like NomadTimeSyncSource, this enum has no string converter, so its JSON form is a number:
    /// Garmin is 0 and Miroria is 1.
    /// </summary>
    public enum NomadGpsDevice
    {
        Garmin,
        Miroria
    }
}
