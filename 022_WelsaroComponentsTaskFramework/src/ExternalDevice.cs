namespace Welsaro.Components.TaskFramework
{
    /// <summary>
    /// Members have no explicit values, so their numbers follow declaration order; if values are
    /// stored, add new members only at the end.
    /// </summary>
    public enum ExternalDevice
    {
        AudioServer,
        HDAudioServer,
        IMSClient,
        LandlineModule,
        LocalBase,
        LocalMobile,
        LocalRecordOnly,
        LocalSourceOnly,
        RemoteBase,
        RemoteMobile,
        RemoteRecordOnly,
        RemoteSourceOnly,
        UnAssigned,
        LocalReceiver,
        LocalCaller,
        RemoteReceiver,
        RemoteCaller,
        LocalDuplex,
        RemoteDuplex,
        NONE,
        PTT_LOCAL_TARGET,
        PTT_REMOTE_TARGET,
        PTT_LOCAL_SOURCE,
        PTT_REMOTE_SOURCE,
        CallPerformanceBase,
        LandLineRemoteReceiver,
        MiroriaCopperBridge,
        // the external scoring devices and sides that 023's audio-quality tasks select
        Eu,
        Microphone_Both,
        Microphone_Downlink,
        Microphone_Uplink,
        Mobile_Both,
        Mobile_Downlink,
        Mobile_Uplink,
        Mouth,
        NGH,
        NetAlyzr_A_Channel,
        NetAlyzr_B_Channel,
        Nomad,
        NomadSf1,
        Nomad_Channel_A,
        OLS,
        PCA1,
        PESQ_IP_Channel,
        Premium_VoIP,
        QSPR,
        SqruiDownlink_OLS_Mono,
        SqruiDownlink_OLS_Stereo,
        Sqrui_Mono,
        Sqrui_Stereo,
        Us
    }
}
