/*
 * Audio bandwidth choice: narrowband or wideband.
 */
namespace Welsaro.Components.TaskFramework.Tasks
{
    public enum AudioModel
    {
        Narrowband,
        Wideband
    }
}
