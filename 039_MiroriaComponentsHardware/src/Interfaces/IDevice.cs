/*
 * Declares the device contract for a multi-channel audio unit, together with the enums and
 * delegates it uses. IDevice covers opening and initializing the hardware, programming identity
 * and USB data, preloading and playing output, recording input, setting LEDs, measuring local and
 * far delays, reading timing and position data, and driving land-line hook state. Most setters
 * report success as a bool. Open and Initialize return an InitializationStatus, and the delay
 * measurements return a result object.
 */
using System;
using System.Runtime.InteropServices;
using Welsaro.Components.Messages.Enums;
using Miroria.Components.Hardware.Source;

namespace Miroria.Components.Hardware.Interfaces
{
    /// <summary>
    /// Each of the low six bits marks over-range on one channel, and 0x0080 is a separate USB-speed
    /// bit. For example, 0x0085 decodes as Ch1OverRange, Ch3OverRange and HighSpeedUsb.
    /// </summary>
    [Flags]
    public enum StatusFlags
    {
        None = 0x0,

        Ch1OverRange = 0x0001,
        Ch2OverRange = 0x0002,
        Ch3OverRange = 0x0004,
        Ch4OverRange = 0x0008,
        Ch5OverRange = 0x0010,
        Ch6OverRange = 0x0020,

        HighSpeedUsb = 0x0080
    }

    [Flags]
    public enum TempoStatus
    {
        GpsFixValid = 0x01,
        PrecisionTiming = 0x02,
        TempoAvailable = 0x04
    }


    public enum OutputChannelEventType
    {
        PreloadDone = 1,

        OutputDone = 2
    }


    public enum InitializationStatus
    {
        Success = 0,
        DllVersionError = 1,
        OpenError = 2,
        HardwareAccessError = 3,
        FirmwareFileNotFound = 4,
        FirmwareFileError = 5,
        FirmwareVersionError = 6,
        FpgaFileNotFound = 7,
        FpgaFileError = 8,
        FpgaLoadError = 9,
        FpgaVersionError = 10,
        UnsupportedDevice = 11
    }

    public enum DelayMeasurementStatus
    {
        Success = 0,
        LowSignal,
        HighSignal,
        BadSignal,
        IOError,
        SysError,
        ChirpFileNotFound,
        ChirpFileReadError,
        FilterFileNotFound,
        FilterFileReadError,
        NoTempo,
        ParamError,
        Canceled,
        Incomplete,
        MuseDisconnected,
        MuseReset
    }

    public enum DelayMeasurementMethod
    {
        SlidingWindow = 0,
        FilteredSlidingWindow = 1,
        LeadingEdge = 2,
        TrailingEdge = 3,
        LeadingEdgeAbsolute = 4
    }

    /// <summary>
    /// The three primary colors are single bits, and the others are their OR. Cyan is Blue|Green =
    /// 3, Magenta is Blue|Red = 5, Yellow is Green|Red = 6, and White is all three, 7.
    /// </summary>
    [Flags]
    public enum LEDColor
    {
        Dark    = 0,
        Blue    = 0x0001,
        Green   = 0x0002,
        Cyan    = 0x0003,
        Red     = 0x0004,
        Magenta = 0x0005,
        Yellow  = 0x0006,
        White   = 0x0007
    }



    public enum SampleRate
    {
        Rate8K,
        Rate16K,
        Rate32K,
        Rate48K
    }




    public delegate void OutputChannelEvent(int channel,OutputChannelEventType eventType);

    public delegate void LineStatusEvent(int channel, LandLineEventArgs landLineEventArgs);

    public enum LandLineStatusEventType
    {
        Ringing = 0,
        NotRinging = 1,
        Hangup = 2
    }

    /// <summary>
    /// The StdCall attribute lets the runtime marshal instances of this delegate as native function
    /// pointers. The caller must keep the delegate alive for as long as native code may call it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DmuCallbackDelegate();

    public interface IDevice
    {
        event OutputChannelEvent OutputChannelEventReceived;

        string FirmwareFileName { get; }
        string SetupFirmwareFileName { get; }
        string FpgaFileName { get; }
        string ChirpFileName { get; }
        string DmuFilterFileName { get; }


        InitializationStatus Open(DeviceIdentifier deviceId);
        void Close();

        /// <summary>
        /// Both paths default to null, so callers may call Initialize() with no arguments.
        /// </summary>
        InitializationStatus Initialize(string firmwareFilePath=null,
                                 string hardwareConfigurationFilePath=null);

        InitializationStatus LoadFirmware(string firmwareFilePath);

        bool ProgramDeviceIdentity(uint serialNumber, DateTime date);
        bool ReadDeviceIdentity(out uint serialNumber, out DateTime date);

        bool SetBluetoothAddress(int channel, byte []btAddress);
        bool ReadBluetoothAddress(int channel, out byte[] btAddress);

        bool ProgramUsbVidAndPid();
        bool ClearUsbVidAndPid();

        bool SetPortPower(int channel, bool enable);

        /// <summary>
        /// This overload sets both channels of a ChannelPair in one call. The next overload sets a
        /// single channel.
        /// </summary>
        bool SetSampleRate(SampleRate sampleRate, ChannelPair pair);
        bool SetSampleRate(int channel, SampleRate sampleRate);
        bool SelectAudioStream(int channel, bool selectBt);


        bool GetStatus(out StatusFlags flags);

        /// <summary>
        /// The source can be given as a file path or as raw 16-bit or 32-bit sample arrays, each
        /// with a block count. StartOutput then plays what was preloaded.
        /// OutputChannelEventReceived reports PreloadDone and OutputDone.
        /// </summary>
        bool PreLoadSourceFile(int channel, string filePath, int blockCount);
        void PreLoadSourceSamples(int channel, Int16[] samples, int blockCount);
        void PreLoadSourceSamples(int channel, Int32[] samples, int blockCount);
        void StartOutput(int channel);
        void StopAndFlushOutput(int channel);
        bool SetOutputLevel(int channel, byte level);


        bool CreateRecordingFile(int channel, string filePath, 
                                 SampleRate sampleRate, bool sampleBits16);

        void StartRecording(int channel);
        void StopRecording(int channel);

        double GetWidebandRatio(int channel);

        bool SetInputLevel(int channel, byte level);

        /// <summary>
        /// Either a named LEDColor or a raw UInt32 color value can be passed.
        /// SetPowerIndicatorColor has the same pair of overloads.
        /// </summary>
        bool SetLedColor(int channel,LEDColor color);
        bool SetLedColor(int channel, UInt32 color);

        bool SetPowerIndicatorColor(LEDColor color);
        bool SetPowerIndicatorColor(UInt32 color);

        bool EnableMicrophoneDetectMode(int channel, bool enable);

        bool SelectAnalogInterface(int channel, bool wideBand);
        
        /// <summary>
        /// cancel is passed by ref, so the method works on the caller's byte and not on a copy.
        /// testFile is optional and defaults to null.
        /// </summary>
        DelayMeasurementResult MeasureLocalDelay(string chirpFile,
                                                 string filterFile,
                                                 int spacing,
                                                 int measurementCount,
                                                 double edgeThreshold,
                                                 DelayMeasurementMethod method,
                                                 int minimumDelay,
                                                 int sourceChannel, 
                                                 int destinationChannel,
                                                 ref byte cancel,
                                                 string testFile=null);

        /// <summary>
        /// Started is an optional DmuCallbackDelegate. Its StdCall marshalling lets it be handed to
        /// native code.
        /// </summary>
        DelayMeasurementResult MeasureFarDelay(string chirpFile,
                                               string filterFile,
                                               int minimumDelay,
                                               int channel,
                                               ref byte cancel,
                                               DmuCallbackDelegate Started = null);

        DelayMeasurementStatus StartDelayMeasurementSource(string chirpFile, int channel, ref byte cancel, DmuCallbackDelegate Started = null);

        int GetDelayMeasurementChirpDuration(string chirpFile);


        bool SetTempoChannel(int channel);
        int GetTempoTime();
        /// <summary>
        /// The satellite count is returned through the out parameter, while the flags in
        /// TempoStatus report fix validity, precision timing and availability.
        /// </summary>
        TempoStatus GetTempoStatus(out int satelliteCount);
        bool GetTempoTimeOfDay(out int time);
        bool GetTempoPosition(out double latitude, out double longitude);

        bool SendDtmf(int channel, string dtmf);

        /// <summary>
        /// SetOffHook and SetOnHook switch hook state on a channel. LineStatusEvent carries the
        /// land-line state with LandLineEventArgs.
        /// </summary>
        bool SetOffHook(int channel);

        bool SetOnHook(int channel);
    }
}
