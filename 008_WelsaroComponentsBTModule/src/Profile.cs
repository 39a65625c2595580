/*
 * Picks one of two profiles, with HFP as 0 and SPP as 1.
 */
namespace Welsaro.Components.BTModule
{
    public enum Profile
    {
        HFP,
        SPP
    }
}
