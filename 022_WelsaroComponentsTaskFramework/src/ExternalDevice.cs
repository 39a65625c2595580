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
        MobileToMobileCoordinator,
        MobileToMobile,
        HAC,
        Auto,
        MobileToMobileSlave,
        HeadsetSlave,
        QuaredexDataDialer
    }
}
