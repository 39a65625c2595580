/*
 * Score models; P862 and P863 carry the Description attributes PESQ and POLQA.
 */
using System.ComponentModel;

namespace Welsaro.Components.Messages
{
    public enum ScoreModel
    {
        [Description("PESQ")]
        P862,
        [Description("POLQA")]
        P863,
        Opinet23,
        Auto
    }
}
