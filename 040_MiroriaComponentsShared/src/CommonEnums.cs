/*
 * Enumerations shared across components for device kinds, view numbers and test execution states.
 */
namespace Miroria.Components.Shared
{
  public enum DeviceType
  {
    None = -1,
    /// <summary>
    /// None is pinned to -1, so numbering restarts here: VidPidNotSet is 0 and LandLine is 10.
    /// </summary>
    VidPidNotSet,
    MuseClassic,
    MuseMini,
    MuseTI,
    MuseBT,
    WelsaroME,
    Nomad,
    AudioHub,
    Hydra,
    Kraken,
    LandLine,
    KnownTypes,
  }

  public enum NomadView
  {
    HOME = 1,
    CLOUD = 2,
    STANDALONE = 3,
    SETTINGS = 4,
    EXECUTION = 5,
    DATA = 6,
  }

  public enum TestExecutionStatus
  {
    TEST_CONFIGURED = 1,
    TEST_STARTED = 2,
    TEST_RUNNING = 4,
    /// <summary>
    /// TEST_STOPPED is 3 and TEST_RUNNING is 4, so numeric order differs from declaration order.
    /// </summary>
    TEST_STOPPED = 3,
    TEST_NONE = 0,
    TEST_ENDED_EXCEPTION = 5,
  }

}
