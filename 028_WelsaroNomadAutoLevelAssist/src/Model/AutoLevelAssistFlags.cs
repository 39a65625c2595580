using System;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Marks a score taken under a condition that makes it unfit for choosing a level.
    /// </summary>
    [Flags]
    public enum AutoLevelAssistFlags
    {
        None = 0,
        Overdrive = 1,
    }
}
