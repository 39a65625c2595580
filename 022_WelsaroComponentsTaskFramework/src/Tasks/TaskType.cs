namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// NONE is 0 and so the default; values follow declaration order, so if they are stored, add
    /// new members at the end.
    /// </summary>
    public enum TaskType
    {
        NONE,
        CC_MO,
        CC_MT,
        CC_IDLE,
        CCAE_MT,
        CCAE_MO,
        AQ_BASE,
        AQ_FULL_DUPLEX,
        AQ_MOBILE,
        AQ_PTT,
        AQ_RECORD_ONLY,
        AQ_SOURCE_ONLY,
        CC_M2MO,
        CC_M2MT,
        DELAY,
        LISTENER,
        DATUM_DIALER,
        CPMOVQ,
        CPMTVQ,
        CPMO2MTVQ,
        CPMT2MOVQ,
        LLMTVQ,
        LLMOVQ,
        LLMO2MTVQ,
        LLMT2MOVQ,
        // audio-quality variants that 023's cycles and views tell apart
        Narrowband_Only_Ptt,
        Wideband_Only_Ptt,
        AQSourceOnlyOutdoors,
        AQSourceOnlyBluetooth,
        VQTT,
        // the remote voice-quality tasks whose RF data 030 caches
        VoiceQuality,
        VoiceQualityPostCall,
        seamlessQoS,
        seamlessQoSPostCall,
        VQPerceptualQoS
    }
}
