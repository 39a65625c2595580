/*
 * Declares the Bluetooth codec, Bluetooth event type and landline status enums. Members take
 * implicit values from 0 in declaration order, so inserting one renumbers every later member.
 */
namespace Welsaro.Components.Messages.Enums
{
    public enum BluetoothCodec
    {
        CVSD, mSBC
    }

    /// <summary>
    /// The Bluetooth event messages parse this type from text with Enum.Parse and write it with
    /// ToString. Renaming a member therefore changes the text form and stops older strings from
    /// parsing.
    /// </summary>
    public enum BluetoothEventTypes
    {
        InitializationComplete,
        Closed,
        Failure,
        Warning,
        Connected,
        ConnectionFailed,
        Disconnected,
        InquiryComplete,
        InquiryFailed,
        InquiryResult,
        Paired,
        CodecSelected,
        AudioConnected,
        AudioDisconnected,
        AudioConnectFailed,
        HfpConnectionEstablished,
        HfpConnectFailed,
        HfpStatusIndicators,
        HfpCmeError,
        HfpIncomingCall,
        HfpCallingNumber,
        HfpCallWaiting,
        HfpSubscriberNumber,
        HfpNetworkOperator,
        HfpUnparsed,
        RssiNotification,
        LinkQualityNotification,
        RemoteNameNotification,
        ConnectRequest,
        StartConnectToPair,
        HfpResponse,
        PairAddressSet,
        Unpaired,
        ScanModeSet,
        RfTestStatus,
        HciEventTrace,
        HciCommandTrace,
        LinkKeyNotification,
        CallInitiated,
        SupportedFeaturesResponse,
        AudioPathInfoResponse,
        SupportedFeatures,
        BTStartedPairing,
        ScanModeChangedEvent,
        OutputLevelChangeSpeaker,
        InputLevelChangeMic,
        Information,
        VpBtReady,
        Connecting,
        ConnectTimeout,
        InquiryStopped,
        ScoConnectStarted,
        ScoConnectSucceeded,
        ScoConnectFailed,
        Held,
        /// <summary>
        /// Keeps its position so the members after it retain their numeric values.
        /// </summary>
        Unused39,
        Protocol,
        Error,
        AutoHangupTimerWarning,
        AutoHangupTimerExpired,
        AudioConnecting,
        RefusedPhonebookAccess,
        EventsChanged,
        AudioConnectTimeout,
        CallHeldChanged,
        CallStatus,
        ContactNameInfo,
        VoiceRecognitionActivated,
        InbandRingToneSetting,
        RemainingPhonebookSlots,
        MaxContactNameSize


    }

    public enum LandLineStatusEventType
    {
        Ringing, NotRinging, Hangup, OffHook
    }

}
