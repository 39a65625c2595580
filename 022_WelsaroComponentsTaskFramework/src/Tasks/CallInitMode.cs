/*
 * Call start modes; Description attributes give display names for Fixed and Variable only.
 */
using System.ComponentModel;

namespace Welsaro.Components.TaskFramework.Tasks
{
    public enum CallInitMode
    {
        [Description("Synchronous")]
        Fixed,
        [Description("Asynchronous")]        
        Variable,
        NomadToPhone,
        PhoneToNomad
    }
}
