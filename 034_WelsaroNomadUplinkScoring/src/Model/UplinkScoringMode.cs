/*
 * Selects whether scoring writes a fresh session or updates an existing one.
 */
namespace Welsaro.Nomad.UplinkScoring.Model
{
    public enum UplinkScoringMode
    {
        CreateNewSession,
        UseExistingSession
    }
}
