/*
 * Defines numeric flag, metric and option values and two sequentially laid-out structures shaped
 * for exchange with native Windows Audio Compression Manager functions, plus one further
 * enumeration-flag type at the end. Types marked [Flags] are meant to be combined with bitwise OR
 * and tested with masks. Both structures use AcmDriverDetailsSupportFlags as a field type, so
 * support bits read back from native memory arrive already typed.
 */
using System;
using System.Runtime.InteropServices;

namespace Welsaro.Components.Scoring
{
    #region enums
    internal enum AcmDriverAddFlags
    {
        Local = 0,
        Global = 8,
        Function = 3,
        NotifyWindowHandle = 4
    }

    [Flags]
    public enum AcmDriverDetailsSupportFlags
    {
        Codec = 1,
        Converter = 2,
        Filter = 4,
        Hardware = 8,
        Async = 0x00000010,
        Local = 0x40000000,
        /// <summary>
        /// The unchecked cast sets only the sign bit, so this member is negative when read as an
        /// int.
        /// </summary>
        Disabled = unchecked((int) 0x80000000),
    }

    [Flags]
    internal enum AcmDriverEnumFlags
    {
        NoLocal = 0x40000000,
        Disabled = unchecked((int) 0x80000000),
    }

    [Flags]
    internal enum AcmFormatChooseStyleFlags
    {
        None = 0,
        ShowHelp = 0x00000004,
        EnableHook = 0x00000008,
        EnableTemplate = 0x00000010,
        EnableTemplateHandle = 0x00000020,
        InitToWfxStruct = 0x00000040,
        ContextHelp = 0x00000080,
    }

    [Flags]
    public enum AcmFormatEnumFlags
    {
        None = 0,
        Convert = unchecked((int) 0x00100000),
        Hardware = unchecked((int) 0x00400000),
        Input = unchecked((int) 0x00800000),
        Channels = unchecked((int) 0x00020000),
        SamplesPerSecond = unchecked((int) 0x00040000),
        Output = unchecked((int) 0x01000000),
        Suggest = unchecked((int) 0x00200000),
        BitsPerSample = unchecked((int) 0x00080000),
        FormatTag = unchecked((int) 0x00010000),
    }

    [Flags]
    internal enum AcmFormatSuggestFlags
    {
        FormatTag = unchecked((int) 0x00010000),
        Channels = unchecked((int) 0x00020000),
        SamplesPerSecond = unchecked((int) 0x00040000),
        BitsPerSample = unchecked((int) 0x00080000),
        /// <summary>
        /// TypeMask spans exactly the four field bits above (0x00010000 through 0x00080000), so
        /// ANDing a flags value with it isolates which format fields were requested.
        /// </summary>
        TypeMask = unchecked((int) 0x00FF0000),
    }

    internal enum AcmMetrics
    {
        CountDrivers = 1,
        CountCodecs = 2,
        CountConverters = 3,
        CountFilters = 4,
        CountDisabled = 5,
        CountHardware = 6,
        CountLocalDrivers = 20,
        CountLocalCodecs = 21,
        CountLocalConverters = 22,
        CountLocalFilters = 23,
        CountLocalDisabled = 24,
        HardwareWaveInput = 30,
        HardwareWaveOutput = 31,
        MaxSizeFormat = 50,
        MaxSizeFilter = 51,
        DriverSupport = 100,
        DriverPriority = 101,
    }

    [Flags]
    internal enum AcmStreamConvertFlags
    {
        BlockAlign = 0x00000004,
        Start = 0x00000010,
        End = 0x00000020,
    }

    [Flags]
    internal enum AcmStreamHeaderStatusFlags
    {
        Done = 0x00010000,
        Prepared = 0x00020000,
        InQueue = 0x00100000,
    }

    [Flags]
    internal enum AcmStreamOpenFlags
    {
        Query = 0x00000001,
        Async = 0x00000002,
        NonRealTime = 0x00000004,
        /// <summary>
        /// CallbackTypeMask (0x00070000) isolates the callback kind; CallbackThread and
        /// CallbackTask share 0x00020000, so a masked value cannot tell those two apart.
        /// </summary>
        CallbackTypeMask = 0x00070000,
        CallbackNull = 0x00000000,
        CallbackWindow = 0x00010000,
        CallbackTask = 0x00020000,
        CallbackFunction = 0x00030000,
        CallbackThread = 0x00020000,
        CallbackEvent = 0x00050000,
    }

    /// <summary>
    /// Not marked [Flags] and Source is 0, so these are compared as whole values rather than tested
    /// as bits.
    /// </summary>
    internal enum AcmStreamSizeFlags
    {
        Source = 0x00,
        Destination = 0x01,
    }
    #endregion

    #region structs
    /// <summary>
    /// Pack = 4 aligns every field on at most four bytes, and the field order here fixes the native
    /// byte layout, so fields must not be reordered.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct AcmFormatDetails
    {
        public int structSize;
        public int formatIndex;
        public int formatTag;
        public AcmDriverDetailsSupportFlags supportFlags;
        public IntPtr waveFormatPointer;
        public int waveFormatByteSize;
        /// <summary>
        /// ByValTStr embeds a fixed buffer of FormatDescriptionChars characters inline in the
        /// struct; longer strings are truncated when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FormatDescriptionChars)]
        public string formatDescription;

        public const int FormatDescriptionChars = 128;
    }

    /// <summary>
    /// With no StructLayout attribute the struct still gets sequential layout, but with default
    /// packing rather than the Pack = 4 used above.
    /// </summary>
    internal struct AcmFormatTagDetails
    {
        public int structureSize;
        public int formatTagIndex;
        public int formatTag;
        public int formatSize;
        public AcmDriverDetailsSupportFlags supportFlags;
        public int standardFormatsCount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FormatTagDescriptionChars)]
        public string formatDescription;

        public const int FormatTagDescriptionChars = 48;
    }
    #endregion

    [Flags]
    internal enum DmoEnumFlags
    {
        None = 0,
        DMO_ENUMF_INCLUDE_KEYED = 0x00000001,
    }
}
